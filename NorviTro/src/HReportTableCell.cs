using System;
using System.Xml;

namespace NorviTro
{
    /// <summary>
    /// A td or th cell, using the enum name as the tag. Spans of 1 or less add no attribute, so
    /// ColSpan is always at least 1.
    /// </summary>
    public class HReportTableCell : HReportElement
    {

        private int colSpan;
        /// <summary>
        /// Indica quantas colunas esta célula ocupa
        /// </summary>
        public int ColSpan { get { return colSpan; } }

        /// <summary>
        /// Nova célula de uma linha de uma tabela
        /// </summary>
        /// <param name="cellType">Cabeçalho ou célula de texto?</param>
        /// <param name="text">Texto a mostrar</param>
        /// <param name="styles">Estilo a mostrar</param>
        /// <param name="colSpan"></param>
        /// <param name="rowSpan"></param>
        public HReportTableCell(HReportTableCellTypes cellType, string text, HReportStyles styles,
            int colSpan, int rowSpan)
            : base(cellType.ToString(), "", styles)
        {
            this.colSpan = 1;
            if (colSpan > 1)
            {
                this.SetAttribute("colspan", colSpan.ToString());
                // ColSpan keeps the real span so callers can count the columns a row takes up. For
                // example, cells spanning 2 and 3 fill 5 columns.
                this.colSpan = colSpan;
            }
            
            if (rowSpan > 1)
            {
                this.SetAttribute("rowspan", rowSpan.ToString());
            }

            Text = text;
        }

        public override void WriteHTML(XmlWriter writer)
        {
            // Unlike the base class, no newline is written first, so there is no whitespace
            // between cells.
            writer.WriteStartElement(tag);
            writeBaseAttributes(writer);
            writeInnerContent(writer);
            // An empty cell gets &nbsp; so that it keeps its borders and height in older table
            // rendering.
            if (Text.Trim() == "" && Children.Count == 0)
            {
                writer.WriteRaw("&nbsp;");
            }
            writer.WriteEndElement();
        }
    }


}
