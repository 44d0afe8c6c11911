/*
 * Writes a collapsible, titled section whose id feeds several generated names: a named anchor that
 * the report index links to, and the ids of a toggle span and a content div that are passed to
 * hreport_toggleSection. For id resumo the span is mmcontrol_resumo and the content div is
 * mmcontent_resumo. HReport reads Title to build its index entries.
 */
using System;
using System.Xml;

namespace NorviTro
{
    public class HReportSection : HReportElement
    {
        private string title;

        public string Title { get { return title; } }

        public HReportSection(string title, string id)
            : base("", id, HReportStyles.none)
        {
            // A blank id is refused because the anchor and both toggle ids depend on it; the base
            // constructor has already trimmed it.
            if(id.Trim() == "")
            {
                throw new ArgumentOutOfRangeException("id");
            }

            this.title = title;
        }
        
        /// <summary>
        /// class is refused because WriteHTML writes its own class attribute on the outer div.
        /// </summary>
        public override void SetAttribute(string attributeName, string attributeValue)
        {
            if (attributeName.ToLower() == "class")
            {
                // O atributo class não deve ser definido desta forma.
                throw new ArgumentOutOfRangeException("attributeName", "O atributo class não é permitido nesta classe.");
            }
            base.SetAttribute(attributeName, attributeValue);
        }

        public override void WriteHTML(XmlWriter writer)
        {
            String mmcontrolId = String.Format("mmcontrol_{0}", Id);
            String mmcontentId = String.Format("mmcontent_{0}", Id);

            writer.WriteRaw(Environment.NewLine);
            writer.WriteStartElement("div");
            writer.WriteAttributeString("class", "hreport_section");

            writeBaseAttributes(writer);

            writer.WriteStartElement("a");
                writer.WriteAttributeString("name", this.Id);
                // The empty string keeps the anchor from being written self-closed, so it gets a
                // real end tag.
                writer.WriteString("");
            writer.WriteEndElement();

            writer.WriteRaw(Environment.NewLine);
            writer.WriteStartElement("div");
                writer.WriteAttributeString("class", "hreport_sectiontitle");
                writer.WriteStartElement("span");
                    writer.WriteAttributeString("id", mmcontrolId);
                    writer.WriteAttributeString("class", "mmcontrolSection");
                    writer.WriteAttributeString("onclick", string.Format("hreport_toggleSection('{0}','{1}')", mmcontrolId, mmcontentId));
                    writer.WriteStartElement("a");
                        writer.WriteAttributeString("title", "Contrair secção");
                        writer.WriteRaw("&minus;");
                    writer.WriteEndElement();
                writer.WriteEndElement();
                // The title follows the toggle span inside the title div and is written as escaped
                // text.
                writer.WriteString(title);
            writer.WriteEndElement();

            writer.WriteRaw(Environment.NewLine);
            writer.WriteStartElement("div");
                writer.WriteAttributeString("class", "hreport_sectioncontent");
                writer.WriteAttributeString("id", mmcontentId);

                // The section's own text and children go inside the div whose id the toggle
                // receives.
                this.writeInnerContent(writer);
            writer.WriteEndElement();

            writer.WriteEndElement();
        }
    }
}
