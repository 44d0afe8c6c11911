/*
 * Runs SQL text for the support tool with the installation's SQL login and with pooling off.
 * Executar targets the server and database named in a carteira row, while ExecutarGenerico and
 * UpdateGenerico use the installation's main server and database. Executar splits the text into
 * batches on GO lines and gathers server info messages in a shared static table through
 * Connection_InfoMessage. It turns a SqlException into a one-row error table.
 */
using System;
using System.Data;
using NorviTro;
using System.Data.SqlClient;

namespace SuporteGis {
    static class Queries {
        /// <summary>
        /// Replaced at each Executar call and filled by the InfoMessage handler, so it holds only
        /// the current call's messages.
        /// </summary>
        static DataTable dtMensagens;

        public static DataTable Executar(string texto, DataRow drCarteira) {
            dtMensagens = new DataTable();
            dtMensagens.Columns.Add("Message");

            DataTable dt = null;

            try {
                SqlConnInfo connInfo = new SqlConnInfo(drCarteira["servidor"].ToString(),
                drCarteira["bd"].ToString(),
                Program.InstInfo.UtilizadorBD,
                Program.InstInfo.PassUtilBD);

                connInfo.Pooling = false;

                using (SqlDA da = new SqlDA(connInfo, "Queries.Executar")) {

                    da.Connection.InfoMessage += new SqlInfoMessageEventHandler(Connection_InfoMessage);

                    // Set to 600 seconds, so a long script may run for up to ten minutes per
                    // batch.
                    da.CommandTimeout = 600;

                    // A GO on the first or the last line is a separator too.
                    if (texto.StartsWith("GO" + Environment.NewLine)) texto = Environment.NewLine + texto;
                    if (texto.EndsWith(Environment.NewLine + "GO")) texto += Environment.NewLine;
                    // Splits on whole lines reading GO in upper case, and RemoveEmptyEntries drops
                    // the empty piece left by the added newline. Each batch overwrites dt, so for
                    // SELECT 1, GO, SELECT 2 only the second result is returned.
                    if (texto.Contains(Environment.NewLine + "GO" + Environment.NewLine)) {
                        string[] separador = texto.Split(new string[] { Environment.NewLine + "GO" + Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string theText in separador) {
                            dt = new DataTable();
                            da.FillDataTable(dt, new SqlQueryInfo(theText, "Queries.Executar"));
                        }
                    } else {
                        dt = new DataTable();
                        da.FillDataTable(dt, new SqlQueryInfo(texto, "Queries.Executar"));
                    }
                }

                // A batch that returns no result set, such as PRINT or UPDATE, leaves no columns,
                // so the collected messages are returned instead.
                if (dt.Columns.Count == 0) {
                    dt = dtMensagens;
                }


            } catch (SqlException ex) {
                // Only SqlException is caught here; results of earlier batches are discarded, and
                // other exceptions reach the caller.
                dt = new DataTable();
                dt.Columns.Add("Message");
                dt.Columns.Add("Number");
                dt.Columns.Add("LineNumber");

                DataRow dr = dt.NewRow();
                dr["Message"] = ex.Message;
                dr["Number"] = ex.Number;
                dr["LineNumber"] = ex.LineNumber;
                dt.Rows.Add(dr);
            }

            return dt;
        }

        static void Connection_InfoMessage(object sender, SqlInfoMessageEventArgs e) {
            DataRow dr = dtMensagens.NewRow();
            dr["Message"] = e.Message;
            dtMensagens.Rows.Add(dr);
        }

        public static DataTable ExecutarGenerico(string texto) {
            DataTable dt = null;

            SqlConnInfo connInfo = new SqlConnInfo(Program.InstInfo.Servidor,
                Program.InstInfo.BDPrincipal,
                Program.InstInfo.UtilizadorBD,
                Program.InstInfo.PassUtilBD);

            connInfo.Pooling = false;

            using (SqlDA da = new SqlDA(connInfo, "Queries.ExecutarGenerico")) {
                dt = new DataTable();
                da.FillDataTable(dt, new SqlQueryInfo(texto, "Queries.ExecutarGenerico"));
            }

            return dt;
        }

        public static int UpdateGenerico(string texto) {

            int n = 0;
            SqlConnInfo connInfo = new SqlConnInfo(Program.InstInfo.Servidor, Program.InstInfo.BDPrincipal,
                Program.InstInfo.UtilizadorBD, Program.InstInfo.PassUtilBD);

            connInfo.Pooling = false;

            using (SqlDA da = new SqlDA(connInfo, "Queries.UpdateGenerico")) {
                n = da.ExecuteNonQuery(new SqlQueryInfo(texto, "Queries.UpdateGenerico"), false);
            }

            return n;
        }
    }
}
