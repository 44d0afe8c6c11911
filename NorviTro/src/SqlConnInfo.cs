using System;
using System.Data.SqlClient;

namespace NorviTro
{
    /// Informação de ligação ao SQL
    public class SqlConnInfo
    {
        /// <summary>
        /// These provider prefixes are only removed when they start the string;
        /// SqlConnectionStringBuilder rejects the Provider keyword.
        /// </summary>
        private const string OLEDB = "Provider=SQLOLEDB.1;";

        private const string OLEDBSHAPE = "Provider=MSDataShape;Data Provider=SQLOLEDB.1;";

        /// Connection String
        SqlConnectionStringBuilder builder;

        /// string com o login do utilizador que usa esta aplicação (para auditoria)
        string utilizadorAplicacao;

        /// carteira seleccionada (apenas útil para sincronização)
        int carteira;

        /// Data da aplicacao
        DateTime? dataAplicacao;

        /// <summary>
        /// SQL text run right after each connection opens; SqlDA only runs it for the
        /// sys_gis_windows login.
        /// </summary>
        private string _CarteiraConnectionExtraRunParams;

        #region Propriedades utilizadas pelo GIS

        /// se usa ou não pooling do SQL (warning: usar do lado do cliente)
        public bool Pooling
        {
            get
            {
                return builder.Pooling;
            }
            set
            {
                builder.Pooling = value;
            }
        }

        ///string com o login do utilizador que usa esta aplicação (para auditoria)
        public string UtilizadorAplicacao
        {
            get
            {
                return utilizadorAplicacao;
            }
            set
            {
                utilizadorAplicacao = value;
            }
        }

        ///carteira seleccionada (apenas útil para sincronização)
        public int Carteira
        {
            get
            {
                return carteira;
            }
            set
            {
                carteira = value;
            }
        }

        ///Data da aplicacao.'Se nula retorna DateTime.Now'
        public DateTime DataAplicacao
        {
            get
            {
                // While no date is set, every read returns the current time, so two reads can
                // differ.
                if (!dataAplicacao.HasValue)
                {
                    return DateTime.Now;
                }
                else
                {
                    return dataAplicacao.Value;
                }
            }
            set
            {
                dataAplicacao = value;
            }
        }

        public string CarteiraConnectionExtraRunParams
        {
            get { return _CarteiraConnectionExtraRunParams; }
            set { _CarteiraConnectionExtraRunParams = value; }
        }
        #endregion

        internal SqlConnInfo()
        {
            // Every constructor chains here, so the extra commands start empty and are never null
            // unless a caller sets them to null.
            CarteiraConnectionExtraRunParams = "";
        }

        /// SqlConnInfo(string connString)
        /// Informação de ligação ao SQL.
        /// Faz parsing da string para separa os campos 
        /// <param name="connString">string de ligação</param>
        public SqlConnInfo(string connString, string carteiraConnectionExtraRunParams) : this()
        {
            //Remove a coisa chata de "Provider=SQLOLEDB.1;", se tiver.
            if (connString.StartsWith(OLEDB))
            {
                connString = connString.Replace(OLEDB, "");
            }
            else if (connString.StartsWith(OLEDBSHAPE))
            {
                connString = connString.Replace(OLEDBSHAPE, "");
            }

            // Throws ArgumentException on malformed strings or on keywords SqlClient does not
            // know, including any provider prefix not removed above.
            builder = new SqlConnectionStringBuilder(connString);
            utilizadorAplicacao = "";
            dataAplicacao = null;
            this.CarteiraConnectionExtraRunParams = carteiraConnectionExtraRunParams;
        }


        /// SqlConnInfo(string servidor, string bd, bool integratedSecurity)
        /// Informação de ligação ao SQL.
        /// Especifica a connection string parte a parte
        /// <param name="servidor">nome do servidor</param>
        /// <param name="bd">Base de dados</param>
        /// <param name="integratedSecurity">se true utiliza informações da rede para login numa NT authentication</param>
        public SqlConnInfo(string servidor, string bd, bool integratedSecurity) : this()
        {
            // These two constructors leave UtilizadorAplicacao null, while the string constructor
            // sets it to empty.
            builder = new SqlConnectionStringBuilder();
            builder.DataSource = servidor;
            builder.InitialCatalog = bd;
            builder.IntegratedSecurity = integratedSecurity;
        }

        /// SqlConnInfo(string servidor, string bd, string utilizador, string password)
        /// Informação de ligação ao SQL.
        /// Especifica a connection string parte a parte, só utilização em SQL authentication
        /// <param name="servidor">nome do servidor</param>
        /// <param name="bd">Base de dados</param>
        /// <param name="utilizador">utilizador</param>
        /// <param name="password">palavra chave do utilizador</param>
        public SqlConnInfo(string servidor, string bd, string utilizador, string password) 
            : this()
        {
            builder = new SqlConnectionStringBuilder();
            builder.DataSource = servidor;
            builder.InitialCatalog = bd;
            builder.UserID = utilizador;
            builder.Password = password;
            builder.IntegratedSecurity = false;
        }

        public string GetConnectionSemPassword()
        {
            // Works on a copy, so the password stays in this instance's builder.
            SqlConnectionStringBuilder b = new SqlConnectionStringBuilder(builder.ConnectionString);

            // Removes the password only from the copy's text, which is what goes into exception
            // data and traces.
            b.Password = "";
            return b.ConnectionString;
        }

        #region propriedades

        /// nome do servidor
        public string Servidor
        {
            get { return builder.DataSource; }
        }

        /// nome base de dados  
        public string BaseDados
        {
            get { return builder.InitialCatalog; }
        }

        /// connection string propriamente dita
        internal string ConnectionString
        {
            get { return builder.ConnectionString; }
        }

        /// nome de utilizador
        internal string UserId
        {
            get { return builder.UserID; }
        }
        #endregion

        #region métodos static úteis
        /// <summary>
        /// Retorna uma string de ligação sem a password
        /// </summary>
        /// <param name="connString">string de ligação</param>
        /// <returns>'connString' sem a palavra passe</returns>
        public static string GetConnectionSemPassword(string connString)
        {
            // Throws the same parse errors as the constructor when connString is malformed.
            SqlConnInfo connInfo = new SqlConnInfo(connString, String.Empty);

            return connInfo.GetConnectionSemPassword();
        }

        /// <summary>
        /// Retorna servidor e base de dados a partir da connection string.
        /// </summary>
        /// <param name="connString">string de ligação</param>
        /// <param name="servidor">retorno, servidor criado a partir de 'connString'</param>
        /// <param name="bd">retorno, base de dados criado a partir de 'connString'</param>
        public static void GetBDServidor(string connString, out string servidor, out string bd)
        {
            SqlConnInfo connInfo = new SqlConnInfo(connString, String.Empty);

            servidor = connInfo.Servidor;
            bd = connInfo.BaseDados;
        }
        #endregion
    }
}
