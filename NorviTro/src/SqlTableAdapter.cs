using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace NorviTro
{
    /// <summary>
    /// Base for adapters whose SqlDataAdapter is built lazily by InitAdapter on first access to
    /// Adapter.
    /// </summary>
    public abstract class SqlTableAdapter : IDisposable
    {
        protected SqlDataAdapter _adapter;
        protected abstract void InitAdapter();

        public SqlDataAdapter Adapter
        {
            get
            {
                if (_adapter == null)
                {
                    this.InitAdapter();
                }
                return _adapter;
            }
        }

        /// <summary>
        /// Reads _adapter directly rather than Adapter, so it throws NullReferenceException if the
        /// adapter has not been built yet.
        /// </summary>
        public string GetCommandsText()
        {
            string retorno = "";

            if (_adapter.SelectCommand != null)
            {
                retorno += _adapter.SelectCommand.CommandText + Environment.NewLine;
            }

            if (_adapter.UpdateCommand != null)
            {
                retorno += _adapter.UpdateCommand.CommandText + Environment.NewLine;
            }

            if (_adapter.InsertCommand != null)
            {
                retorno += _adapter.InsertCommand.CommandText + Environment.NewLine;
            }

            if (_adapter.DeleteCommand != null)
            {
                retorno += _adapter.DeleteCommand.CommandText + Environment.NewLine;
            }

            return retorno;
        }

        public override string ToString()
        {
            return "[SqlTableAdapter=" + base.ToString() + "]";
        }

        #region IDisposable Members

        /// <summary>
        /// After Dispose the Adapter property rebuilds a new adapter on its next use.
        /// </summary>
        public void Dispose()
        {
            if (_adapter != null)
            {
                _adapter.Dispose();
                _adapter = null;
            }
        }

        #endregion
    }

    /// SqlTableAdapter específico para o SqlDBHelperSimplex
    /// que faz todos os comandos necessários para fazer
    /// o update numa dataTable. A própria classe constroi
    /// os comandos a partir da query passada como parametro no construtor.
    ///
    /// Defaults:
    /// comando Update|Insert|Delete é construido a partir da query e a PK 
    /// não é actualizada automaticamente após a operação. 
    internal class SqlDBHelperSimplexTableAdapter : SqlTableAdapter
    {
        string query;
        SqlConnection connection;

        public SqlDBHelperSimplexTableAdapter(string selectQuery, SqlConnection conn, bool fillPrimaryKey)
        {
            query = selectQuery;
            connection = conn;

            //Faz construir os comandos
            InitAdapter();

            //Verifica se tem que retornar as PK's
            if (fillPrimaryKey)
            {
                _adapter.RowUpdated += new SqlRowUpdatedEventHandler(_adapter_RowUpdated);
            }
        }

        protected override void InitAdapter()
        {
            _adapter = new SqlDataAdapter(new SqlCommand(query, connection));
            // SqlCommandBuilder derives INSERT, UPDATE and DELETE from the select query, so the
            // query must return a primary key or unique column for update and delete.
            SqlCommandBuilder cb = new SqlCommandBuilder(_adapter);

            // Every searchable column is compared in the WHERE clause, so a row changed by someone
            // else after it was loaded updates 0 rows and the adapter throws
            // DBConcurrencyException.
            cb.ConflictOption = ConflictOption.CompareAllSearchableValues;

            // Passing true names the parameters after the columns, as @Column, rather than @p1,
            // @p2.
            _adapter.InsertCommand = cb.GetInsertCommand(true);
            _adapter.UpdateCommand = cb.GetUpdateCommand(true);
            _adapter.DeleteCommand = cb.GetDeleteCommand(true);
        }

        private void _adapter_RowUpdated(object sender, SqlRowUpdatedEventArgs e)
        {
            // Only successful inserts into a table with a single, writable key column get their
            // generated key copied back into the row. A key that the insert itself wrote (the
            // column is not an identity) was given by the caller and stays as it is.
            if ((e.Status == UpdateStatus.Continue) &&
                (e.StatementType == StatementType.Insert) &&
                (e.Row.Table.PrimaryKey.Length == 1) &&
                !e.Row.Table.PrimaryKey[0].ReadOnly &&
                !e.Command.Parameters.Cast<SqlParameter>().Any(p => p.SourceColumn == e.Row.Table.PrimaryKey[0].ColumnName))
            {
                //Obter o último valor inserido para a coluna de auto-incremento.
                //WARNING: verificar que a tabela tem a auto incremento

                //É feito no comando, c/Transaction, e no mesmo SQL, o retorno da 1º coluna da 1º linha
                using (SqlCommand selIdentCmd = new SqlCommand("SELECT @@IDENTITY", e.Command.Connection, e.Command.Transaction))
                {
                    // Uses the insert's own connection and transaction so that @@IDENTITY sees the
                    // insert that just ran.
                    e.Row[e.Row.Table.PrimaryKey[0].ColumnName] = Convert.ToInt32(selIdentCmd.ExecuteScalar());
                }
            }
        }
    }
}
