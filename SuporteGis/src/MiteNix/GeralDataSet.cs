using System.Data;

namespace SuporteGis.MiteNix {
    /// <summary>
    /// What the settings report shows of the main server.
    /// </summary>
    public class GeralDataSet : DataSet {
        private TabelaRelatorio servidorSQLGeral;
        public TabelaRelatorio ServidorSQLGeral {
            get { return servidorSQLGeral; }
        }

        public GeralDataSet()
            : base("Geral") {
            servidorSQLGeral = new TabelaRelatorio("ServidorSQLGeral");
            Tables.Add(servidorSQLGeral);
        }

        /// <summary>
        /// Fills ServidorSQLGeral from the main server (SQLInfoSql).
        /// </summary>
        public void Load() {
            servidorSQLGeral.Clear();
            servidorSQLGeral.Merge(Queries.ExecutarGenerico(Properties.Resources.SQLInfoSql), false, MissingSchemaAction.Add);
        }
    }
}
