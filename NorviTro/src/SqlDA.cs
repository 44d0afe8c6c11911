using System;
using System.Data;
using System.Data.SqlClient;

namespace NorviTro
{
    /// Classe que emula um Data Adapter, usando comandos em textual. Os comandos podem
    /// ser passados como instruções (select * from fregs) ou como parametros, podendo
    /// em qualquer dos casos serem comandos ou stored procedures, além de terem os habituais 
    /// valores (na forma de parametros).
    /// Possui também um método para adaptar uma DataTable a uma base de dados.
    public class SqlDA : IDisposable
    {
        /// <summary>
        /// One SqlDA owns one connection, opened in the constructor, and at most one open
        /// transaction at a time.
        /// </summary>
        SqlConnInfo _connInfo;
        SqlConnection _connection;
        SqlTransaction _transaction;
        string _id;
        SqlDATraceHelper _trace;
        int _commandTimeout;

        #region propriedades
        /// <summary>
        /// Gets or sets the wait time before terminating the attempt to execute a command and generating an error.
        /// </summary>
        public int CommandTimeout
        {
            get
            {
                return _commandTimeout;
            }
            set
            {
                _commandTimeout = value;
            }
        }
        #endregion

        /// Construtor
        public SqlDA(SqlConnInfo connInfo, string id)
        {
            _id = id;
            //Cria info de conexão
            _connInfo = connInfo;
            _connection = null;
            _transaction = null;
            // The connection opens before _trace is created, so a failed open leaves nothing to
            // trace.
            this._openConnection();
            //Faz trace utilizando _id como informação
            _trace = new SqlDATraceHelper(ToString());
            // Set after the connection opens; applies to each command this instance runs, in
            // seconds.
            _commandTimeout = 300;
        }

        /// ToString()
        /// Emite o id
        public override string ToString()
        {
            return String.Format("[SqlDA={0}]", _id);
        }

        /// Connection
        /// Retorna a ligação neste momento
        public SqlConnection Connection
        {
            get { return _connection; }
        }

        /// Abre/Configura uma ligação ao SQLServer.
        /// No caso de 'CarteiraConnectionExtraRunParams' estar especificado
        /// e se for o utilizador for sys_gis_windows executa os comandos indicados.
        private void _openConnection()
        {
            try
            {
                if ((_connection != null) && (_connection.State == ConnectionState.Open))
                {
                    // Cannot be reached from the constructor, where _connection has just been set
                    // to null.
                    throw new InvalidOperationException(String.Format("Connection já está aberta {0}.", ToString()));
                }

                //Cria e abre a ligação ao SQL
                _connection = new SqlConnection(_connInfo.ConnectionString);
                _connection.Open();

                //Executa os comandos adicionais numa forma não visivel e protegida contra excepcoes
                //estes comandos só são executados se:
                // 1. O utilizador for sys_gis_windows (este valor esta hard-coded)
                // 2. CarteiraConnectionExtraRunParams estiver especificado do outro lado
                try
                {
                    var cmds = _connInfo.CarteiraConnectionExtraRunParams;

                    // UserId is empty with integrated security, so the extra commands run only for
                    // an explicit sys_gis_windows SQL login.
                    if (_connInfo.UserId.Equals("sys_gis_windows", StringComparison.InvariantCultureIgnoreCase)
                            && !string.IsNullOrEmpty(cmds))
                    {
                        //Executa os comandos indicados
                        using (var command = new SqlCommand())
                        {
                            command.CommandType = CommandType.Text;
                            command.Connection = _connection;
                            command.CommandText = cmds;
                            // Runs outside any transaction, so its effects persist for the whole
                            // connection.
                            command.ExecuteNonQuery();
                        }
                    }
                }
                catch (Exception)
                {
                    //Não pode deixar a ligação cair por causa disto,
                    //mas perde-se os trace messages
                }
            }
            //Foi apanhado uma exception SQL
            catch (SqlException e)
            {
                //Adiciona informação de id + connection string a excepção
                e.Data["CONN"] = _connInfo.GetConnectionSemPassword();
                // The data is added to the original SqlException and "throw;" keeps its stack
                // trace.
                e.Data["SqlDA ID"] = _id;
                throw;
            }
        }

        /// Verifica se ligação existe e se encontra aberta
        private void _verifyConnection()
        {
            if (_connection == null)
            {
                throw new ArgumentNullException("_connection", String.Format("Connection não existe {0}.", ToString()));
            }

            if (_connection.State != ConnectionState.Open)
            {
                throw new InvalidOperationException(String.Format("Connection não está aberta {0}.", ToString()));
            }
        }

        /// CloseConnection()
        public void CloseConnection()
        {
            //Nunca fez o OpenConnection
            if (_connection == null)
            {
                return;
            }

            //Já foi fechada
            if (_connection.State != ConnectionState.Open)
            {
                return;
            }

            //Cenário de problema, outra pessoa chamou o BeginTransaction sem o Commit/Rollback
            if (_transaction != null)
            {
                // Closing with an open transaction would roll it back without notice, so it throws
                // instead.
                throw new InvalidOperationException(String.Format("CloseConnection com transacção iniciada {0}.", ToString()));
            }

            _connection.Close();
            // Setting the connection to null means a later call fails in _verifyConnection with
            // ArgumentNullException.
            _connection = null;
        }

        /// Inicializa uma transacção com _iso_ igual a ReadCommitted
        public void BeginTransaction()
        {
            _beginTransaction(IsolationLevel.ReadCommitted);
        }

        /// _beginTransaction
        /// Inicia a Transaction, default isolation level: ReadCommitted
        /// Verifica se a ligação se encontra aberta e se não existe nenhuma transacção iniciada
        private void _beginTransaction(IsolationLevel iso)
        {
            try
            {
                this._verifyConnection();
                if (_transaction != null)
                {
                    throw new InvalidOperationException(String.Format("Transacção já foi iniciada {0}.", ToString()));
                }

                _transaction = _connection.BeginTransaction(iso);
            }
            catch (SqlException e)
            {
                //Adiciona informação de id + connection string a excepção
                e.Data["CONN"] = _connInfo.GetConnectionSemPassword();
                e.Data["SqlDA ID"] = _id;
                throw;
            }
        }

        /// CommitTransaction
        /// Aceita todas as alterações realizadas até esse momento pela ligação respectiva.
        public void CommitTransaction()
        {
            try
            {
                this._verifyConnection();
                if (_transaction == null)
                {
                    throw new InvalidOperationException(String.Format("Não existe nenhuma transacção activa {0}.", ToString()));
                }

                _transaction.Commit();
                // Cleared only after a successful Commit; when Commit throws, the caller's
                // RollbackTransaction still finds the transaction and clears it.
                _transaction = null;
            }
            catch (SqlException e)
            {
                //Adiciona informação de id + connection string a excepção
                e.Data["CONN"] = _connInfo.GetConnectionSemPassword();
                e.Data["SqlDA ID"] = _id;
                throw;
            }
        }

        /// RollbackTransaction
        /// Se houver alguma transaction à espera de commit, dá roolback
        public void RollbackTransaction()
        {
            if (_transaction == null)
                return;

            try
            {
                // Connection becomes null once the server has already ended the transaction;
                // calling Rollback then would throw.
                if (_transaction.Connection != null)
                {
                    _transaction.Rollback();
                }
            }
            catch (Exception e)
            {
                ///Protecção para não quebrar nada!
                _trace.Error("Excepcao ao fazer o rollback: Exception Type: {0} Message: {1}", e.GetType(), e.Message);
            }
            finally
            {
                _transaction = null;
            }
        }

        /// ExecuteScalar(SqlQueryInfo sqi, object valorDefault)
        /// Executa um Query (select) e retorna o primeiro elemento do
        /// 1º resultado.
        /// <param name="sqi">Comando SQL</param>
        /// <param name="valorDefault">Valor a devolver caso a query não retorne resultados ou estes sejam null</param>
        /// <returns>object: Resultado do comando sql ou valorDefault</returns>
        public object ExecuteScalar(SqlQueryInfo sqi, object valorDefault)
        {
            object ret = null;
            SqlDAQueryTimer timer = new SqlDAQueryTimer();

            try
            {
                if (sqi == null)
                {
                    // This throw is an ArgumentNullException, not a SqlException, so the catch
                    // below does not handle it; finally still traces with a null sqi.
                    throw new ArgumentNullException("sqi");
                }

                this._verifyConnection();

                SqlCommand cmd = sqi.Command;
                cmd.Connection = _connection;
                // Joins any open transaction; SqlClient requires the command's transaction to
                // match the connection's pending one.
                cmd.Transaction = _transaction;
                cmd.CommandTimeout = _commandTimeout;

                timer.Start();
                ret = cmd.ExecuteScalar();
                if ((ret == null) || (ret == DBNull.Value))
                {
                    ret = valorDefault;
                }
            }
            catch (SqlException e)
            {
                //Adiciona informação de id + connection string + query a excepção
                e.Data["CONN"] = _connInfo.GetConnectionSemPassword();
                e.Data["SqlDA ID"] = _id;
                e.Data["sqi"] = sqi.ToString();
                e.Data["query"] = sqi.GetQueryAndParameters();
                throw;
            }
            finally
            {
                timer.Stop();
                _trace.Query(timer, sqi);
            }

            return ret;
        }

        /// ExecuteNonQuery(SqlQueryInfo sqi)
        /// Executa um/varios comandos. Se algum falhar faz RollBack a todos os comandos, 
        /// operando sobre forma transaccional. 
        /// Caso nenhuma transacção esteja aberta no momento da chamada, a transacção é criada.
        /// Se existir já uma transacção aberta, a mesma será usada e não fechada no final do método
        /// 
        /// <param name="sqi">Comando SQL</param>
        /// <returns>número de linhas afectadas por todo o scipt</returns>
        public int ExecuteNonQuery(SqlQueryInfo sqi)
        {
            return ExecuteNonQuery(sqi, false);
        }

        /// ExecuteNonQuery(SqlQueryInfo sqi, bool dontCreateTransaction)
        /// Executa um/varios comandos. Se algum falhar faz RollBack a todos os comandos, 
        /// operando sobre forma transaccional.
        /// Caso nenhuma transacção esteja aberta no momento da chamada, a transacção é criada,
        /// excepto se _dontCreateTransaction_ tiver o valor _true_. Se já existir uma transacção
        /// iniciada, este método não faz commit nem rollback no fim de executar os comandos.
        /// 
        /// <param name="sqi">Comando SQL</param>
        /// <param name="dontCreateTransaction">usar se for garantido fazer transaction na camada de cima para baixo (bll/dll)</param>
        /// <returns>número de linhas afectadas por todo o scipt</returns>
        public int ExecuteNonQuery(SqlQueryInfo sqi, bool dontCreateTransaction)
        {
            int ret = 0;
            SqlDAQueryTimer timer = new SqlDAQueryTimer();

            bool needCommit = false;
            try
            {
                if (sqi == null)
                {
                    throw new ArgumentNullException("sqi");
                }

                // Uses the caller's transaction when one exists and never commits or rolls it
                // back.
                if (_transaction == null && !dontCreateTransaction)
                {
                    // BeginTransaction also checks the connection, so only the else branch needs
                    // its own check.
                    BeginTransaction();
                    needCommit = true;
                }
                else
                {
                    _verifyConnection();
                }

                SqlCommand cmd = sqi.Command;
                cmd.Connection = _connection;
                cmd.Transaction = _transaction;
                cmd.CommandTimeout = _commandTimeout;

                timer.Start();
                ret = cmd.ExecuteNonQuery();

                if (needCommit)
                {
                    CommitTransaction();
                }
            }
            catch (SqlException e)
            {
                if (needCommit)
                {
                    // Only a transaction opened here is rolled back.
                    RollbackTransaction();
                }
                //Adiciona informação de id + connection string + query a excepção
                e.Data["CONN"] = _connInfo.GetConnectionSemPassword();
                e.Data["SqlDA ID"] = _id;
                e.Data["sqi"] = sqi.ToString();
                e.Data["query"] = sqi.GetQueryAndParameters();
                throw;
            }
            catch
            {
                // Any other exception also rolls back the transaction opened here.
                if (needCommit)
                {
                    RollbackTransaction();
                }
                throw;
            }
            finally
            {
                timer.Stop();
                _trace.Query(timer, sqi);
            }

            return ret;
        }

        /// ExecuteInsert(SqlQueryInfo sqi)
        /// Executa um insert numa tabela e retorna a primary key desse registo.
        /// ATENÇÃO: A tabela onde se insere, tem que ter uma primary key auto-increment
        /// <param name="sqi">Comando SQL</param>
        /// <returns>A última primary key inserida</returns>
        public int ExecuteInsert(SqlQueryInfo sqi)
        {
            // SCOPE_IDENTITY is the key of this insert, not of an insert made by a trigger. The
            // caller's command text is put back afterwards.
            string commandText = sqi.Command.CommandText;
            sqi.Command.CommandText += ";SELECT SCOPE_IDENTITY()";
            object last_id;
            try
            {
                last_id = this.ExecuteScalar(sqi, -1);
            }
            finally
            {
                sqi.Command.CommandText = commandText;
            }
            // Returns -1 when the batch yields no identity; an identity above Int32.MaxValue
            // throws OverflowException.
            return Convert.ToInt32(last_id);
        }


        /// <summary>
        /// Preenche o DataTable seleccionado a partir da pesquisa SQL especificada (SqlQueryInfo)
        /// </summary>
        /// <param name="dataTable">DataTable para preencher</param>
        /// <param name="sqi">SQL</param>
        /// <returns>Numero de linhas retornadas</returns>
        public int FillDataTable(DataTable dataTable, SqlQueryInfo sqi)
        {
            return _fillDataTable(dataTable, sqi, true);
        }

        /// Preenche o DataTable seleccionado a partir da pesquisa SQL especificada (SqlQueryInfo).
        /// Permite seleccionar um preenchimento adicional sem efectuar clear na DataTable recebida.
        /// 
        /// <param name="dataTable">DataTable para preencher</param>
        /// <param name="sqi">SQL</param>
        /// <param name="clearBeforeFill">efectua limpezas na(s) tabela(s)</param>
        /// <returns>Numero de linhas retornadas</returns>
        private int _fillDataTable(DataTable dataTable, SqlQueryInfo sqi, bool clearBeforeFill)
        {
            int retorno = 0;
            SqlDAQueryTimer timer = new SqlDAQueryTimer();
            try
            {
                //Verifica se a query e a tabela são validas
                if (sqi == null)
                {
                    throw new ArgumentNullException("sqi");
                }

                if (dataTable == null)
                {
                    throw new ArgumentNullException("dataTable");
                }

                this._verifyConnection();

                SqlCommand cmd = sqi.Command;
                cmd.Connection = _connection;
                cmd.Transaction = _transaction;
                cmd.CommandTimeout = _commandTimeout;

                if (clearBeforeFill)
                {
                    // Clear runs before the fill, so on failure the table is left empty rather
                    // than holding its old rows.
                    dataTable.Clear();
                }
                SqlDataAdapter adap = new SqlDataAdapter(cmd);
                timer.Start();
                // Fill returns the number of rows added; with a primary key on the table, matching
                // rows are updated in place.
                retorno = adap.Fill(dataTable);
            }
            catch (SqlException e)
            {
                //Adiciona informação de id + connection string + query + dataTable a excepção
                e.Data["CONN"] = _connInfo.GetConnectionSemPassword();
                e.Data["SqlDA ID"] = _id;
                e.Data["sqi"] = sqi.ToString();
                e.Data["query"] = sqi.GetQueryAndParameters();
                e.Data["DataTable"] = dataTable.TableName;
                throw;
            }
            finally
            {
                timer.Stop();
                _trace.Query(timer, sqi);
            }

            return retorno;
        }

        /// Update(System.Data.DataRow[] rows,SqlTableAdapter adapter)
        /// Grava todas as alterações efectuadas a uma DataRow, utilizando adapter
        /// como formato.
        /// <param name="rows">DataRow array para actualizar</param>
        /// <param name="sta">Table adapter</param>
        /// <returns>número de linhas afectads</returns>
        public int Update(System.Data.DataRow[] rows, SqlTableAdapter sta)
        {
            if (rows == null)
            {
                throw new ArgumentNullException("rows");
            }

            if (rows.Length == 0)
            {
                return 0;
            }

            // Uses the first row's table name only for exception data; rows from other tables are
            // still passed to the adapter.
            return this._update(rows, sta, rows[0].Table.TableName, false);
        }

        /// Update (System.Data.DataTable dataTable,SqlTableAdapter sta)
        /// Grava todas as alterações efectuadas a uma DataTable, utilizando sta 
        /// como formato. Caso nenhuma transacção esteja aberta no momento da chamada, a transacção é criada
        /// <param name="dataTable">Data</param>
        /// <param name="sta">Table adapter</param>
        /// <returns>Número de linhas alteradas</returns>
        public int Update(System.Data.DataTable dataTable, SqlTableAdapter sta)
        {
            if (dataTable == null)
            {
                throw new ArgumentNullException("dataTable");
            }

            return this._update(dataTable, sta, dataTable.TableName, false);
        }

        /// Update (System.Data.DataTable dataTable,SqlTableAdapter sta, bool dontCreateTransaction)
        /// operando sobre forma transaccional.
        /// Caso nenhuma transacção esteja aberta no momento da chamada, a transacção é criada,
        /// excepto se _dontCreateTransaction_ tiver o valor _true_. Se já existir uma transacção
        /// iniciada, este método não faz commit nem rollback no fim de executar os comandos.
        /// 
        /// <param name="dataTable">Data</param>
        /// <param name="sta">Table adapter</param>
        /// <param name="dontCreateTransaction">cria ou não transaccao</param>
        /// <returns>Número de linhas alteradas</returns>
        public int Update(System.Data.DataTable dataTable, SqlTableAdapter sta, bool dontCreateTransaction)
        {
            if (dataTable == null)
            {
                throw new ArgumentNullException("dataTable");
            }

            return this._update(dataTable, sta, dataTable.TableName, dontCreateTransaction);
        }

        /// _update
        /// Executa um update em forma transaccional. Cria uma transaction (default isolation level 
        /// == ReadCommitted) caso uma não exista e dontCreateTransaction seja false, e nesse caso
        /// faz commit no fim ou rollback em caso de erro. Caso já exista uma transaction aberta
        /// ou dontCreateTransaction seja true, o método não faz nem commit nem rollback.
        private int _update(object dados, SqlTableAdapter sta, string tableName, bool dontCreateTransaction)
        {
            int retorno = 0;
            SqlDAQueryTimer timer = new SqlDAQueryTimer();
            bool needCommit = false;
            try
            {
                //Verifica se a tblAdapter é valida
                if (sta == null)
                {
                    throw new ArgumentNullException("sta");
                }

                //Verifica se ligação está aberta e se pode criar uma transaction
                if (_transaction == null && !dontCreateTransaction)
                {
                    BeginTransaction();
                    needCommit = true;
                }
                else
                {
                    _verifyConnection();
                }

                //Indica a ligação e transaction a todos os comandos
                if (sta.Adapter.UpdateCommand != null)
                {
                    sta.Adapter.UpdateCommand.Connection = _connection;
                    sta.Adapter.UpdateCommand.Transaction = _transaction;
                    sta.Adapter.UpdateCommand.CommandTimeout = _commandTimeout;
                }

                if (sta.Adapter.InsertCommand != null)
                {
                    sta.Adapter.InsertCommand.Connection = _connection;
                    sta.Adapter.InsertCommand.Transaction = _transaction;
                    sta.Adapter.InsertCommand.CommandTimeout = _commandTimeout;
                }

                if (sta.Adapter.DeleteCommand != null)
                {
                    sta.Adapter.DeleteCommand.Connection = _connection;
                    sta.Adapter.DeleteCommand.Transaction = _transaction;
                    sta.Adapter.DeleteCommand.CommandTimeout = _commandTimeout;
                }

                //Actualiza a tblAdapter
                timer.Start();
                if (dados is DataTable)
                {
                    DataTable dt = (DataTable)dados;
                    retorno = sta.Adapter.Update(dt);
                }
                else if (dados is DataRow[])
                {
                    DataRow[] dr = (DataRow[])dados;
                    retorno = sta.Adapter.Update(dr);
                }
                else
                {
                    throw new ArgumentException("Tipo de dados inválido.", "dados");
                }

                //Fazer o commit no fim apenas se a transaction foi criada neste método
                ///este"if" deve estar colocado independente do que realmente ite ser actualizado, visto que
                ///pode haver dependencias para  com as tabelas, por exemplo, com a historia
                if (needCommit)
                {
                    // The commit runs even when nothing changed, so it always closes the
                    // transaction this method opened.
                    this.CommitTransaction();
                }
            }
            //Foi apanhada uma exceção do SQLServer
            catch (SqlException e)
            {
                if (needCommit)
                {
                    this.RollbackTransaction();
                }
                //Adiciona informação de id + connection string + query + dataTable a excepção
                e.Data["CONN"] = _connInfo.GetConnectionSemPassword();
                e.Data["SqlDA ID"] = _id;
                e.Data["sta"] = sta.ToString();
                // Fails with NullReferenceException if the adapter was never built, so here it is
                // always built by the Adapter accesses above.
                e.Data["command"] = sta.GetCommandsText();
                e.Data["DataTable"] = tableName;
                throw;
            }
            catch
            {
                // Any other exception also rolls back the transaction opened here.
                if (needCommit)
                {
                    this.RollbackTransaction();
                }
                throw;
            }
            finally
            {
                timer.Stop();
                _trace.TableAdapter(timer, sta);
            }

            return retorno;
        }

        #region IDisposable Members

        private bool disposed = false;

        public void Dispose()
        {
            //Impedir que troduma GC.Collect + Finalizer
            if (!this.disposed)
            {
                this.Dispose(true);
                //Remove da lista do GC, já dou conta do objecto
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// The connection and transaction are only touched when disposing is true; from the
        /// finalizer they may already be finalized.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                //Só livra os recursos Dispose caso tenha sido explicitamente Dispose()
                if (disposing)
                {
                    //Se tenho uma transacção pendente, como não faço commit faço rollback
                    if (_transaction != null)
                    {
                        _trace.Error("O metodo SqlDa.Dispose() foi chamado com uma transaccao pendente.");
                        // Pending work is rolled back, never committed, when the object is
                        // disposed.
                        RollbackTransaction();
                    }
                    //Fecha a ligação
                    CloseConnection();
                }
                //Só nunca pode correr (cenário do "using", vai correr um Dispose()
                this.disposed = true;
            }
        }

        ~SqlDA()
        {
            this.Dispose(false);
        }

        #endregion
    }

    /// Keep track do tempo do comando SQL executado.
    internal class SqlDAQueryTimer
    {
        DateTime inicio;
        TimeSpan diff;

        public SqlDAQueryTimer()
        {
            inicio = DateTime.Now;
        }

        public void Start()
        {
            // Reset here so the elapsed time covers only the execution, not the earlier setup.
            inicio = DateTime.Now;
        }

        public void Stop()
        {
            diff = DateTime.Now - inicio;
        }

        public override string ToString()
        {
            // Whole seconds, minutes included, and milliseconds: 1 min 2.5 s prints as "62.500".
            return String.Format("[TimeSpan={0}.{1:000}]", (int)diff.TotalSeconds, diff.Milliseconds);
        }
    }
}
