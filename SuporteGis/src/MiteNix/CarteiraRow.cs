/*
 * Holds four text fields, either left at placeholder defaults or copied from the like-named
 * columns of a DataRow.
 */
#region

using System.Data;

#endregion

namespace SuporteGis.MiteNix {

    public class CarteiraRow {
        public string nome = "Não inicializada";
        public string servidor = "N/D";
        public string bd = "N/D";
        public string bd_doc = "N/D";

        public CarteiraRow() {
        }

        /// <summary>
        /// Every one of the four columns must exist in the row or the indexer throws; a DBNull
        /// value becomes an empty string through ToString.
        /// </summary>
        public CarteiraRow(DataRow drCarteira) {
            nome = drCarteira["nome"].ToString();
            servidor = drCarteira["servidor"].ToString();
            bd = drCarteira["bd"].ToString();
            bd_doc = drCarteira["bd_doc"].ToString();
        }
    }
}
