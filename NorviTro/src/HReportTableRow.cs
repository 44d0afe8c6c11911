namespace NorviTro
{
    using System.Collections.Generic;
    using System.Xml;

    /// <summary>
    /// Representa uma linha de uma tabela.
    /// </summary>
    public class HReportTableRow
    {
        /// <summary>
        /// Cells created through AddCell take this type, so a header row built with th yields th
        /// cells; the AppendLabel and AppendValue methods always create td cells whatever this is.
        /// </summary>
        private readonly HReportTableCellTypes rowType;
        /// <summary>
        /// Replacing the list through the setter changes what WriteHTML of the owning table emits.
        /// </summary>
        private List<HReportTableCell> cells;
        private HReportStyles styles;
        private HReportTableRowVAlign vAlign;

        public List<HReportTableCell> Cells
        {
            get { return this.cells; }
            set { this.cells = value; }
        }


        /// <summary>
        /// Constructor da classe HReportTableRow.
        /// </summary>
        internal HReportTableRow(HReportTableCellTypes rowType, HReportStyles styles, HReportTableRowVAlign vAlign)
        {
            this.rowType = rowType;
            this.styles = styles;
            this.vAlign = vAlign;
            this.cells = new List<HReportTableCell>();
        }

        // Adiciona uma célula
        private HReportTableCell addCell(HReportTableCell cell)
        {
            this.cells.Add(cell);
            return cell;
        }

        /// <summary>
        /// Adiciona uma célula
        /// </summary>
        /// <param name="cellObject">Objecto a incluir.</param>
        public HReportElement AddCell(object cellObject, HReportStyles styles, int colSpan, int rowSpan )
        {
            HReportTableCell cell;
            // Se o objecto é do tipo HReportElement inclui o objecto
            if (cellObject is HReportElement)
            {
                cell = new HReportTableCell(this.rowType, "", styles, colSpan, rowSpan);
                cell.AddChild((HReportElement)cellObject);
            }
            else
            {
                cell = new HReportTableCell(this.rowType, HReportString.Convert(cellObject), styles, colSpan, rowSpan);
            }
            return addCell(cell);
        }

        /// <summary>
        /// Inclui várias células
        /// </summary>
        /// <param name="cells">Colecção de objectos</param>
        public void AddCells(params  object[] cells)
        {
            // Each argument becomes its own cell with no styles and no span, in argument order; an
            // HReportElement argument is nested, not converted.
            foreach (object cell in cells)
            {
                this.AddCell(cell, HReportStyles.none, 0, 0);
            }
        }

        /// <summary>
        /// Inclui um label com um texto.
        /// </summary>
        /// <param name="labelText">Texto do label.</param>
        public HReportTableRow AppendLabel(string labelText)
        {
            return this.AppendLabel(labelText, HReportStyles.none, 0, 0);
        }

        /// <summary>
        /// Inclui um label com um texto e com classes CSS predefinidas label+users_styles
        /// </summary>
        /// <param name="labelText">Texto do label.</param>
        /// <param name="styles">Estilos do programador.</param>
        public HReportTableRow AppendLabel(string labelText, HReportStyles styles)
        {
            return this.AppendLabel(labelText, styles, 0, 0);
        }

        /// <summary>
        /// Inclui uma célula com amplitude horizontal, rowSpan = 0.
        /// </summary>
        /// <param name="labelText">Texto.</param>
        /// <param name="colSpan">Número de células horizontais.</param>
        public HReportTableRow AppendLabel(string labelText, int colSpan)
        {
            return this.AppendLabel(labelText, HReportStyles.none, colSpan, 0);
        }

        /// <summary>
        /// Inclui uma célula com amplitude horizontal e vertical.
        /// </summary>
        /// <param name="labelText">Texto.</param>
        /// <param name="colSpan">Número de células horizontais.</param>
        /// <param name="rowSpan">Número de células verticais.</param>
        public HReportTableRow AppendLabel(string labelText, int colSpan, int rowSpan)
        {
            return this.AppendLabel(labelText, HReportStyles.none, colSpan, rowSpan);
        }

        /// <summary>
        /// Inclui uma célula com amplitude horizontal e classes CSS do utilizador, rowSpan = 0.
        /// </summary>
        /// <param name="labelText">Texto.</param>
        /// <param name="styles">Estilos do utilizador.</param>
        /// <param name="colSpan">Número de células na horizontal.</param>
        public HReportTableRow AppendLabel(string labelText, HReportStyles styles, int colSpan)
        {
            return this.AppendLabel(labelText, styles, colSpan, 0);
        }

        /// <summary>
        /// Inclui uma célula com amplitude horizontal e vertical e classes CSS do utilizador.
        /// </summary>
        /// <param name="labelText">Texto.</param>
        /// <param name="styles">Estilos do utilizador.</param>
        /// <param name="colSpan">Número de células na horizontal.</param>
        /// <param name="rowSpan">Número de células na vertical.</param>
        public HReportTableRow AppendLabel(string labelText, HReportStyles styles, int colSpan, int rowSpan)
        {
            // The cell_label class is always present; caller styles are added to it, never in
            // place of it.
            HReportTableCell cell = new HReportTableCell(HReportTableCellTypes.td, labelText, HReportStyles.cell_label | styles, colSpan, rowSpan);
            this.addCell(cell);
            return this;
        }

        /// <summary>
        /// Inclui um value
        /// </summary>
        /// <param name="value">Valor.</param>
        public HReportTableRow AppendValue(object value)
        {
            // The overloads without styles pass cell_value, which the full overload ORs in again,
            // so the result is the same as passing none.
            return this.AppendValue(value, 0, HReportStyles.cell_value);
        }

        /// <summary>
        /// Inclui um value com amplitude horizontal.
        /// </summary>
        /// <param name="value">Valor.</param>
        /// <param name="colSpan">Número de colunas na horizontal.</param>
        public HReportTableRow AppendValue(object value, int colSpan)
        {
            return this.AppendValue(value, colSpan, HReportStyles.cell_value);
        }

        /// <summary>
        /// Inclui um value com estilos do utilizador.
        /// </summary>
        /// <param name="value">Valor.</param>
        /// <param name="styles">Estilos do utilizador.</param>
        public HReportTableRow AppendValue(object value, HReportStyles styles)
        {
            return this.AppendValue(value, 0, styles);
        }

        /// <summary>
        /// Inclui um value com amplitude horizontal e estilos do utilizador.
        /// </summary>
        /// <param name="value">Valor.</param>
        /// <param name="colSpan">Número de colunas na horizontal.</param>
        /// <param name="styles">Estilos do utilizador.</param>
        public HReportTableRow AppendValue(object value, int colSpan, HReportStyles styles)
        {
            // Values never span rows; rowSpan is fixed at 0.
            HReportTableCell cell = new HReportTableCell(HReportTableCellTypes.td, HReportString.Convert(value), HReportStyles.cell_value | styles, colSpan, 0);
            this.addCell(cell);
            return this;
        }

        /// <summary>
        /// Inclui vários valores
        /// </summary>
        /// <param name="values">Colecção de valores</param>
        public HReportTableRow AppendMultiValue(object[] values, int colSpan)
        {
            // One cell with one span per value, empty ones included, so positions stay aligned
            // with the input. The style is always cell_multi_value, and values must not be null.
            HReportTableCell cell = new HReportTableCell(HReportTableCellTypes.td, "", HReportStyles.cell_multi_value, colSpan, 0);
            foreach (object value in values)
            {
                cell.AppendText(HReportTextTypes.span, HReportString.Convert(value));
            }
            this.addCell(cell);
            return this;
        }

        /// <summary>
        /// Inclui vários valores
        /// </summary>
        /// <param name="values">Colecção de valores</param>
        public HReportTableRow AppendMultiValue2(int colSpan, params object[] values)
        {
            // Unlike AppendMultiValue, values that convert to "" (null, DateTime.MinValue) get no
            // span. The cell is styled cell_value.
            HReportTableCell cell = new HReportTableCell(HReportTableCellTypes.td, "", HReportStyles.cell_value, colSpan, 0);
            string s;
            foreach (object value in values)
            {
                s = HReportString.Convert(value);
                if (s != "")
                {
                    cell.AppendText(HReportTextTypes.span, s);
                }
            }
            this.addCell(cell);
            return this;
        }

        /// <summary>
        /// Inclui o início de uma linha <tr />
        /// </summary>
        /// <param name="writer">Objecto da classe XmlTextWriter</param>
        public void WriteStartHTML(XmlWriter writer)
        {
            // Opens the tr and leaves it open; the caller writes the cells and must close it with
            // WriteEndElement. The raw newline only breaks up the HTML source.
            writer.WriteRaw(System.Environment.NewLine);
            writer.WriteStartElement("tr");
            if (this.styles != HReportStyles.none)
            {
                writer.WriteAttributeString("class", this.styles.ToString());
            }
            // predef writes no valign, leaving the browser's default.
            if (this.vAlign != HReportTableRowVAlign.predef)
            {
                writer.WriteAttributeString("valign", this.vAlign.ToString());
            }
        }

    }
}
