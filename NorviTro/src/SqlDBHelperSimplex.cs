using System;
using System.Data;

namespace NorviTro
{
    /// Métodos estáticos simples para aceder ao SQL sem ter que gerir
    /// a ligação, o SqlDA e o table adapter.
    public static class SqlDBHelperSimplex
    {
        /// <summary>
        /// Executa a query e retorna o resultado numa DataTable.
        /// </summary>
        public static DataTable GetQuery(string connectionString, string query)
        {
            // The cast to string picks the primaryKey overload; a bare null would be ambiguous
            // between the string and SqlConnInfo versions.
            return GetQuery(connectionString, query, (string)null);
        }

        /// <summary>
        /// Executa a query e retorna o resultado numa DataTable.
        /// </summary>
        public static DataTable GetQuery(SqlConnInfo connInfo, string query)
        {
            // The string cast selects the primary-key overload, so no key is added to the returned
            // table.
            return GetQuery(connInfo, query, (string)null);
        }

        /// <summary>
        /// Executa a query e retorna o resultado numa DataTable, definindo a primary key indicada.
        /// </summary>
        public static DataTable GetQuery(string connectionString, string query, string primaryKey)
        {
            // Passes an empty string for CarteiraConnectionExtraRunParams, so no extra commands
            // run when the connection opens.
            return GetQuery(new SqlConnInfo(connectionString, String.Empty), query, primaryKey);
        }

        /// <summary>
        /// Executa a query e retorna o resultado numa DataTable, definindo a primary key indicada.
        /// A primary key fica como auto-incremento negativo para as linhas novas.
        /// </summary>
        public static DataTable GetQuery(SqlConnInfo connInfo, string query, string primaryKey)
        {
            // Each call opens its own SqlDA and disposes it on exit, so no transaction or
            // connection outlives the call.
            DataTable tabela = null;

            using (SqlDA da = new SqlDA(connInfo, "SqlDBHelperSimplex"))
            {
                tabela = new DataTable();
                da.FillDataTable(tabela, new SqlQueryInfo(query, "GetQuery"));

                // With a null primaryKey the table is returned exactly as filled, with no
                // constraints and no auto-increment.
                if (primaryKey != null)
                {
                    // Throws if the column name is not in the result set or if the filled rows
                    // already hold duplicate values in that column.
                    tabela.Constraints.Add("PK_" + primaryKey, tabela.Columns[primaryKey], true);
                    tabela.Columns[primaryKey].AutoIncrement = true;
                    // A seed and step of -1 give new rows keys -1, -2, -3 and so on, which cannot
                    // collide with the positive keys already loaded from the database.
                    tabela.Columns[primaryKey].AutoIncrementSeed = -1L;
                    tabela.Columns[primaryKey].AutoIncrementStep = -1L;
                }
            }

            return tabela;
        }

        /// <summary>
        /// Executa a query e retorna o primeiro valor ou valorDefault.
        /// </summary>
        public static object GetScalar(string connectionString, string query, object valorDefault)
        {
            return GetScalar(new SqlConnInfo(connectionString, String.Empty), query, valorDefault);
        }

        /// <summary>
        /// Executa a query e retorna o primeiro valor ou valorDefault.
        /// </summary>
        public static object GetScalar(SqlConnInfo connInfo, string query, object valorDefault)
        {
            using (SqlDA da = new SqlDA(connInfo, "SqlDBHelperSimplex"))
            {
                // A null result or DBNull becomes valorDefault, so the caller cannot tell "no row"
                // apart from "NULL value".
                return da.ExecuteScalar(new SqlQueryInfo(query, "GetScalar"), valorDefault);
            }
        }

        /// <summary>
        /// Executa o comando numa transacção e retorna o número de linhas afectadas.
        /// </summary>
        public static int ExecutarComando(string connectionString, string query)
        {
            return ExecutarComando(new SqlConnInfo(connectionString, String.Empty), query);
        }

        /// <summary>
        /// Executa o comando numa transacção e retorna o número de linhas afectadas.
        /// </summary>
        public static int ExecutarComando(SqlConnInfo connInfo, string query)
        {
            using (SqlDA da = new SqlDA(connInfo, "SqlDBHelperSimplex"))
            {
                // SqlDA wraps the command in its own ReadCommitted transaction, so a
                // multi-statement script is committed or rolled back as a whole.
                return da.ExecuteNonQuery(new SqlQueryInfo(query, "ExecutarComando"));
            }
        }

        /// <summary>
        /// Executa o insert e retorna a primary key do registo inserido.
        /// </summary>
        public static int ExecutarInsert(string connectionString, string comando)
        {
            return ExecutarInsert(new SqlConnInfo(connectionString, String.Empty), comando);
        }

        /// <summary>
        /// Executa o insert e retorna a primary key do registo inserido.
        /// </summary>
        public static int ExecutarInsert(SqlConnInfo connInfo, string comando)
        {
            using (SqlDA da = new SqlDA(connInfo, "SqlDBHelperSimplex"))
            {
                // The command text is extended with SELECT SCOPE_IDENTITY(); with no identity
                // produced the result is DBNull and the call returns -1.
                return da.ExecuteInsert(new SqlQueryInfo(comando, "ExecutarInsert"));
            }
        }

        /// <summary>
        /// Grava as alterações da tabela, construindo os comandos a partir da query.
        /// </summary>
        public static int GravarDataTable(string connectionString, DataTable tabela, string query)
        {
            // Newly inserted rows keep the negative keys given by GetQuery and are not updated
            // from the database.
            return GravarDataTable(connectionString, tabela, query, false);
        }

        /// <summary>
        /// Grava as alterações da tabela, construindo os comandos a partir da query.
        /// </summary>
        public static int GravarDataTable(SqlConnInfo connInfo, DataTable tabela, string query)
        {
            return GravarDataTable(connInfo, tabela, query, false);
        }

        /// <summary>
        /// Grava as alterações da tabela, construindo os comandos a partir da query.
        /// </summary>
        public static int GravarDataTable(string connectionString, DataTable tabela, string query, bool retornaPrimaryKeys)
        {
            return GravarDataTable(new SqlConnInfo(connectionString, String.Empty), tabela, query, retornaPrimaryKeys);
        }

        /// <summary>
        /// Grava as alterações da tabela, construindo os comandos a partir da query.
        /// Se retornaPrimaryKeys for true, as linhas inseridas recebem a primary key gerada.
        /// </summary>
        public static int GravarDataTable(SqlConnInfo connInfo, DataTable tabela, string query, bool retornaPrimaryKeys)
        {
            // Returns the number of rows the adapter reported as changed, or 0 when the table has
            // no pending changes.
            int retorno = 0;

            using (SqlDA da = new SqlDA(connInfo, "SqlDBHelperSimplex"))
            {
                // The adapter builds its commands on da.Connection, so it has to be created after
                // SqlDA has opened the connection.
                using (SqlDBHelperSimplexTableAdapter sta = new SqlDBHelperSimplexTableAdapter(query, da.Connection, retornaPrimaryKeys))
                {
                    // Update runs inside a transaction created by SqlDA, so a failing row rolls
                    // back every row saved before it.
                    retorno = da.Update(tabela, sta);
                }
            }

            return retorno;
        }
    }
}
