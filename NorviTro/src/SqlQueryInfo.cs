using System;
using System.Data.SqlClient;
using System.Text;

namespace NorviTro
{
    /// <summary>
    /// Keep o comando SQL + tipo (comando / sp) + parametros para posterior identificação.
    /// </summary>
    public class SqlQueryInfo : IDisposable
    {
        SqlCommand _command;
        string _id;

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="query">Comando SQL</param>
        /// <param name="id">identificador (trace)</param>
        public SqlQueryInfo(string query, string id)
        {
            _command = new SqlCommand(query);
            _id = id;
        }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="command">comando configurado</param>
        /// <param name="id">identificador (trace)</param>
        public SqlQueryInfo(SqlCommand command, string id)
        {
            _command = command;
            _id = id;
        }

        /// <summary>
        /// Comando SqlCommand a executar.
        /// </summary>
        public SqlCommand Command
        {
            get
            {
                return _command;
            }
        }

        /// <summary>
        /// Representação em string do comando SQL e dos seus parametros para efeitos de Debug/Trace.
        /// </summary>
        /// <returns>Representação em string do comando SQL e dos seus parametros</returns>
        public string GetQueryAndParameters()
        {
            string query = _command.CommandText;

            if (_command.Parameters.Count > 0)
            {
                StringBuilder b = new StringBuilder();
                foreach (SqlParameter p in _command.Parameters)
                {
                    b.AppendFormat("{0}={1}; ", p.ParameterName, p.Value);
                }
                query += Environment.NewLine + b.ToString();
            }

            return query;
        }

        public override string ToString()
        {
            return String.Format("[SqlQueryInfo={0}]", _id);
        }


        #region IDisposable Members

        public void Dispose()
        {
            if (_command != null)
            {
                _command.Dispose();
                _command = null;
            }
        }

        #endregion
    }
}
