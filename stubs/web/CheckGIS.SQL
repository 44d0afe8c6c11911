-- Stand-in for the download server's CheckGIS.SQL (stubs/web): a plain check of the chosen portfolio (server, databases, tables)
PRINT 'CheckGIS: início da verificação'
SELECT @@SERVERNAME AS servidor, @@VERSION AS versao,
  (SELECT COUNT(*) FROM master..sysdatabases) AS bases_de_dados,
  (SELECT COUNT(*) FROM RECIBO WHERE cobrado = 0) AS recibos_por_cobrar,
  (SELECT COUNT(*) FROM LOG_ERRO) AS erros_registados,
  (SELECT MAX(data_processamento) FROM ST_TRANSFER) AS ultimo_transfer
SELECT o.name AS tabela, i.rows AS registos
FROM sysobjects o
INNER JOIN sysindexes i ON i.id = o.id
WHERE o.xtype = 'U' AND i.indid < 2
ORDER BY o.name
PRINT 'CheckGIS: fim da verificação'
