namespace NorviTro
{
    using System;
    using System.Collections.Generic;
    using System.Xml;

    /// <summary>
    /// Representa a tabela que compreende todos os elementos de uma tabela.
    /// </summary>
    public abstract class HReportTable: HReportElement
    {
        /// <summary>
        /// Base for the table kinds. Subclasses supply the header part and the body rows; this
        /// class writes the wrapper div, the table element, the caption and tbody.
        /// </summary>
        private string caption;
        private string classePrincipal;
        private List<HReportTableRow> bodyRows;
        protected HReportTableRow headerRow;
        protected List<HReportElement> gridColumns;

        /// <summary>
        /// Texto que apresenta a tabela.
        /// </summary>
        public string Caption
        {
            get { return this.caption; }
        }

        /// <summary>
        /// Colecção de linhas da tabela.
        /// </summary>
        public List<HReportTableRow> BodyRows
        {
            get { return this.bodyRows; }
            set { this.bodyRows = value; }
        }

        /// <summary>
        /// Constructor da classe HReportTable.
        /// </summary>
        /// <param name="caption">Texto que apresenta a tabela.</param>
        /// <param name="id">Id da tabela</param>
        /// <param name="classePrincipal">Nome da classe CSS</param>
        public HReportTable(string caption, string id, string classePrincipal)
            : base("", id, HReportStyles.none)
        {
            // The caption holds a copy link that targets the element id table_{id}, so a captioned
            // table needs an id. Null caption or id throws NullReferenceException here.
            if (id.Trim() == "" && caption.Trim() != "")
            {
                throw new ArgumentNullException("id", "O id é obrigatório quando a tabela tem caption");
            }
            this.caption = caption;
            // Example: caption "Vendas" gives "Vendas {...}"; no caption gives "Tabela {...}".
            this.Text = (caption == "" ? "Tabela" : caption) + " {...}";
            this.classePrincipal = classePrincipal;
            this.bodyRows = new List<HReportTableRow>();
        }

        /// <summary>
        /// Acrescenta uma nova linha.
        /// </summary>
        public HReportTableRow AddRow()
        {
            return this.AddRow(HReportStyles.none, HReportTableRowVAlign.predef);
        }

        /// <summary>
        /// Acrescenta uma nova linha com estilos do utilizador.
        /// </summary>
        public HReportTableRow AddRow(HReportStyles styles)
        {
            return this.AddRow(styles, HReportTableRowVAlign.predef);
        }

        /// <summary>
        /// Acrescenta uma nova linha com estilos do utilizador e alinhamento vertical.
        /// </summary>
        public HReportTableRow AddRow(HReportStyles styles, HReportTableRowVAlign vAlign)
        {
            HReportTableRow row = new HReportTableRow(HReportTableCellTypes.td, styles, vAlign);
            this.bodyRows.Add(row);
            return row;
        }

        /// <summary>
        /// Acrescenta um atributo a este elemento.
        /// </summary>
        /// <param name="attributeName"></param>
        /// <param name="attributeValue"></param>
        public override void SetAttribute(string attributeName, string attributeValue)
        {
            // The div's class always comes from classePrincipal in WriteHTML, so a class set here
            // would clash with it. The check ignores case.
            if (attributeName.ToLower() == "class")
            {
                throw new ArgumentOutOfRangeException("attributeName", "O atributo class não é permitido nesta classe.");
            }
            else
            {
                base.SetAttribute(attributeName, attributeValue);
            }
        }

        public override void WriteHTML(XmlWriter writer)
        {
            // Example: Id "vendas" gives "table_vendas". HReportForm builds the same prefix to
            // find the table for copying, so both must change together.
            string tableId = string.Format("table_{0}", this.Id);

            writer.WriteRaw(System.Environment.NewLine);
            writer.WriteStartElement("div");
            // The class is written first. writeBaseAttributes can never add a second class,
            // because SetAttribute rejects it.
            writer.WriteAttributeString("class", this.classePrincipal);
            this.writeBaseAttributes(writer);

            writer.WriteStartElement("table");
            if (this.Id != "")
            {
                writer.WriteAttributeString("id", tableId);
            }
            writer.WriteAttributeString("width", "100%");

            if (this.caption != "")
            {
                writer.WriteStartElement("caption");

                writer.WriteStartElement("span");
                writer.WriteAttributeString("class", "mmcontrolSection");
                writer.WriteStartElement("a");
                writer.WriteAttributeString("title", "Copiar tabela");
                writer.WriteAttributeString("onclick", string.Format("copy_to_clipBoard('{0}')", tableId));
                // WriteRaw keeps the entity as is; WriteString would escape it to &amp;copy;.
                writer.WriteRaw("&copy;");
                writer.WriteEndElement();  //</a>
                writer.WriteEndElement();  //</span>

                // The caption goes through WriteString, so markup characters in it are escaped,
                // not rendered.
                writer.WriteString(this.caption);
                writer.WriteEndElement();
            }

            // Must come before tbody: the grid writes its col elements and thead here.
            this.writeHeaderRow(writer);

            // Body do relatório
            writer.WriteStartElement("tbody");
            this.writeBodyRows(writer);
            writer.WriteEndElement();   // </tbody>

            writer.WriteEndElement();   // </table>
            writer.WriteEndElement();   // </div>
        }

        protected abstract void writeHeaderRow(XmlWriter writer);

        protected abstract void writeBodyRows(XmlWriter writer);
    }
}
