using System.Data;
using NorviTro;

namespace SuporteGis.MiteNix {
    /// <summary>
    /// A table of the settings report: whatever columns its query returns, shown as a grid.
    /// </summary>
    public class TabelaRelatorio : DataTable {
        public TabelaRelatorio(string nome)
            : base(nome) {
        }

        /// <summary>
        /// A grid with one column per table column and one row per table row. The grid's id joins
        /// the data set's name and the table's, so that it is unique in a report.
        /// </summary>
        public HReportTableGrid ToReportElement() {
            string id = DataSet != null && DataSet.DataSetName != "" ? DataSet.DataSetName + "_" + TableName : TableName;
            HReportTableGrid grid = new HReportTableGrid(TableName, id);
            foreach (DataColumn dc in Columns)
                grid.AddColumn(dc.ColumnName, dc.ColumnName, HReportStyles.none);
            foreach (DataRow dr in Rows)
                grid.AddRow().AddCells(dr.ItemArray);
            return grid;
        }
    }
}
