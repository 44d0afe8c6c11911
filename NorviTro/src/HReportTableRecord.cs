namespace NorviTro
{
    using System;
    using System.Xml;

    /// <summary>
    /// Representa uma tabela com campos e valores dispostos em linha e coluna. 
    /// Não tem cabeçalho de linha ou de colunas nem footer.
    /// </summary>
    public class HReportTableRecord  : HReportTable
    {
        /// <summary>
        /// Always at least 1 once the constructor returns.
        /// </summary>
        private int columnCount = -1;

        /// <summary>
        /// Constructor da classe HReportTableRecord.
        /// </summary>
        /// <param name="id">Id da tabela</param>
        /// <param name="caption">Texto que apresenta a tabela.</param>
        /// <param name="columnCount">Número de colunas da tabela</param>
        public HReportTableRecord(string caption, string id, int columnCount)
            : base(caption, id, "hreport_tablerecord")
        {
            if (columnCount < 1)
            {
                throw new ArgumentOutOfRangeException("columnCount");
            }
            this.columnCount = columnCount;
        }

        /// <summary>
        /// Record tables have no col elements and no thead.
        /// </summary>
        protected override void writeHeaderRow(XmlWriter writer)
        {
        }

        protected override void writeBodyRows(XmlWriter writer)
        {
            int addColumns;
            HReportTableCell cell;
            foreach (HReportTableRow row in this.BodyRows)
            {
                addColumns = 0;
                row.WriteStartHTML(writer);
                foreach (HReportTableCell cell1 in row.Cells)
                {
                    cell1.WriteHTML(writer);
                    // Counts columns used, not cells, so spanning cells count for their width.
                    addColumns += cell1.ColSpan;
                }
                // As últimas células ficam preenchidas com células vazias.
                if (addColumns < this.columnCount)
                {
                    if (Math.Max(this.columnCount - addColumns, 0) > 0)
                    {
                        cell = new HReportTableCell(HReportTableCellTypes.td, "", HReportStyles.none, Math.Max(this.columnCount - addColumns, 0), 0);
                        cell.WriteHTML(writer);
                    }
                }
                writer.WriteEndElement();   // </tr>
            }

        }


    }
}
