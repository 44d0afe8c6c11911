namespace NorviTro
{
    using System.Collections.Generic;
    using System.Xml;

    /// <summary>
    /// Representa uma tabela de linhas e colunas, em que:
    ///    -  A linha de cabeçalho contém as descrições das colunas.
    ///    -  Não admite cabeçalhos em colunas nem footer.
    ///    -  As linhas no corpo têm sempre o número de colunas da linha do cabeçalho. 
    ///    -  A tabela tem sempre caption. Usar outro tipo de tabela se for necessário várias linhas para o cabeçalho, se for necessário um footer ou se a tabela não tiver caption. 
    /// </summary>
    public class HReportTableGrid: HReportTable
    {
        /// <summary>
        /// Linha do cabeçalho da tabela.
        /// </summary>
        public HReportTableRow HeaderRow
        {
            get { return this.headerRow; }
        }

        /// <summary>
        /// Constructor da classe HReportTableGrid.
        /// </summary>
        /// <param name="id">Id da tabela</param>
        /// <param name="caption">Texto que apresenta a tabela.</param>
        public HReportTableGrid(string caption, string id)
            : base(caption, id, "hreport_tablegrid")
        {
            // The header row is typed th, so cells added by AddColumn render as th.
            this.headerRow = new HReportTableRow(HReportTableCellTypes.th, HReportStyles.none, HReportTableRowVAlign.predef);
            this.gridColumns = new List<HReportElement>();
        }

        /// <summary>
        /// Regista uma nova coluna e o respectivo texto no cabeçalho da tabela.
        /// </summary>
        /// <param name="colId">Id da coluna</param>
        /// <param name="headerText">Texto</param>
        public HReportElement AddColumn(string colId, string headerText, HReportStyles styles)
        {
            // The column id joins the table id and colId, e.g. "vendas" and "total" give
            // "vendas_total". Its styles are later ORed into the cells at the same index.
            HReportElement col = new HReportElement("col", string.Format("{0}_{1}", this.Id, colId), styles);
            this.gridColumns.Add(col);
            // A column and its header cell are always added together, so header cell i belongs to
            // column i.
            this.HeaderRow.AddCell(headerText, HReportStyles.none, 0, 0);
            return col;
        }

        /// <summary>
        /// Método na base da criação de uma linha do cabeçalho.
        /// </summary>
        /// <param name="writer"></param>
        protected override void writeHeaderRow(XmlWriter writer)
        {
            int i;
            // With no columns, neither col elements nor thead are written. The body is still
            // written by the base class.
            if (this.gridColumns.Count > 0)
            {
                foreach (HReportElement col in this.gridColumns)
                {
                    col.WriteHTML(writer);
                }

                //Linha do cabeçalho
                writer.WriteStartElement("thead");
                this.HeaderRow.WriteStartHTML(writer);
                {
                    for (i = 0; i < this.HeaderRow.Cells.Count; i++)
                    {
                        // Styles are matched by cell index. Cells beyond the column count keep
                        // only their own styles.
                        if (i < this.gridColumns.Count)
                        {
                            // This changes the cell itself. The OR is idempotent, so writing the
                            // same table again gives the same classes.
                            this.HeaderRow.Cells[i].Styles |= this.gridColumns[i].Styles;
                        }
                        this.HeaderRow.Cells[i].WriteHTML(writer);
                    }
                    // Closes the tr opened by WriteStartHTML.
                    writer.WriteEndElement();   // </tr>
                    writer.WriteEndElement();   // </thead>
                }
            }
        }

        /// <summary>
        /// Método na base da criação de linhas para o corpo.
        /// </summary>
        /// <param name="writer"></param>
        protected override void writeBodyRows(XmlWriter writer)
        {
            int i;
            foreach (HReportTableRow row in this.BodyRows)
            {
                row.WriteStartHTML(writer);
                for (i = 0; i < row.Cells.Count; i++)
                {
                    if (i < this.gridColumns.Count)
                    {
                        // The same index matching as the header, applied to every body row on each
                        // write.
                        row.Cells[i].Styles |= this.gridColumns[i].Styles;
                    }
                    row.Cells[i].WriteHTML(writer);
                }
                writer.WriteEndElement();   // </tr>
            }
        }

    }
}
