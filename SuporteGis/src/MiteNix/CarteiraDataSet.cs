using System;
using System.Data;
using System.Globalization;
using NorviTro;

namespace SuporteGis.MiteNix {
    /// <summary>
    /// What the settings report shows of one portfolio: its settings, the state of the transfer
    /// and of the dispatch, read from the portfolio's database.
    /// </summary>
    public class CarteiraDataSet : DataSet {
        /// <summary>
        /// The query has no FROM, so it always returns exactly one row. MAX over an empty table
        /// gives NULL, and Row0 turns that into DateTime.MinValue. expedicaoUsa is 1 as soon as
        /// ST_EXPEDICAO has any row.
        /// </summary>
        private const string SQLInfo = "SELECT (SELECT MAX(data_processamento) FROM ST_TRANSFER) AS transferDataUltimoProcessamento, "
            + "CASE WHEN EXISTS (SELECT 1 FROM ST_EXPEDICAO) THEN 1 ELSE 0 END AS expedicaoUsa, "
            + "(SELECT MAX(data_expedicao) FROM ST_EXPEDICAO) AS expedicaoDataUltima";

        private CarteiraRow carteira = new CarteiraRow();
        private TabelaRelatorio sysCfg = new TabelaRelatorio("SYS_CFG");
        private InfoDataTable info = new InfoDataTable();
        private STTransferDataTable stTransfer = new STTransferDataTable();
        private TabelaRelatorio stExpedicao = new TabelaRelatorio("ST_EXPEDICAO");

        public CarteiraRow Carteira { get { return carteira; } }
        public TabelaRelatorio SYS_CFG { get { return sysCfg; } }
        public InfoDataTable INFO { get { return info; } }
        public STTransferDataTable ST_TRANSFER { get { return stTransfer; } }
        public TabelaRelatorio ST_EXPEDICAO { get { return stExpedicao; } }

        public CarteiraDataSet() {
            // Adding the tables here sets each table's DataSet, which
            // TabelaRelatorio.ToReportElement uses to prefix grid ids.
            Tables.AddRange(new DataTable[] { sysCfg, info, stTransfer, stExpedicao });
        }

        /// <summary>
        /// drCarteira is a row of Program.InstInfo.Carteiras.
        /// </summary>
        public void Load(DataRow drCarteira) {
            carteira = new CarteiraRow(drCarteira);
            // The database name becomes the prefix of the grid ids. For example, bd "GIS_A" gives
            // the id "GIS_A_ST_TRANSFER".
            DataSetName = carteira.bd;

            // Server and database come from the portfolio row, while the login comes from
            // Program.InstInfo, so every portfolio uses the same credentials.
            SqlConnInfo connInfo = new SqlConnInfo(carteira.servidor, carteira.bd,
                Program.InstInfo.UtilizadorBD, Program.InstInfo.PassUtilBD);
            connInfo.Pooling = false;

            using (SqlDA da = new SqlDA(connInfo, "CarteiraDataSet.Load")) {
                da.FillDataTable(sysCfg, new SqlQueryInfo("SELECT * FROM SYS_CFG", "SYS_CFG"));
                da.FillDataTable(info, new SqlQueryInfo(SQLInfo, "INFO"));
                da.FillDataTable(stTransfer, new SqlQueryInfo("SELECT * FROM ST_TRANSFER", "ST_TRANSFER"));
                da.FillDataTable(stExpedicao, new SqlQueryInfo("SELECT * FROM ST_EXPEDICAO", "ST_EXPEDICAO"));
            }
        }

        public class InfoRow {
            public DateTime transferDataUltimoProcessamento;
            public bool expedicaoUsa;
            public DateTime expedicaoDataUltima;
        }

        public class InfoDataTable : TabelaRelatorio {
            public InfoDataTable()
                : base("INFO") {
            }

            /// <summary>
            /// The one row of INFO; a missing date is DateTime.MinValue.
            /// </summary>
            public InfoRow Row0 {
                get {
                    // Rows[0] throws while INFO is empty, which means Load must have run first.
                    DataRow dr = Rows[0];
                    InfoRow row = new InfoRow();
                    row.transferDataUltimoProcessamento = data(dr["transferDataUltimoProcessamento"]);
                    row.expedicaoUsa = dr["expedicaoUsa"] != DBNull.Value && Convert.ToBoolean(dr["expedicaoUsa"]);
                    row.expedicaoDataUltima = data(dr["expedicaoDataUltima"]);
                    return row;
                }
            }

            private static DateTime data(object valor) {
                // Non-null values are converted with InvariantCulture, so the machine's culture
                // has no effect on how they are parsed.
                return valor == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(valor, CultureInfo.InvariantCulture);
            }
        }

        public class STTransferDataTable : TabelaRelatorio {
            public STTransferDataTable()
                : base("ST_TRANSFER") {
            }

            /// <summary>Receipts were loaded (a TRANSREC file with records).</summary>
            public bool TemRecibosEntrados { get { return temRegistos("TRANSREC"); } }

            /// <summary>Collections were loaded (a TRANSCOB file with records).</summary>
            public bool TemRecibosCobrados { get { return temRegistos("TRANSCOB"); } }

            private bool temRegistos(string tipo) {
                // tipo must match exactly, case included. A type with rows whose registos are all
                // zero counts as not loaded.
                foreach (DataRow dr in Rows)
                    if (dr["tipo"].ToString() == tipo && Convert.ToInt32(dr["registos"]) > 0)
                        return true;
                return false;
            }
        }
    }
}
