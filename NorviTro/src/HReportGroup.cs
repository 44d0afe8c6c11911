/*
 * Writes an element as a titled box. An outer div of class hreport_group carries the element's id
 * and attributes. Inside it, a title div holds the legend as escaped text, and a content div holds
 * the element's own text and children. The class attribute is refused because WriteHTML sets it
 * itself.
 */
using System;
using System.Xml;

namespace NorviTro
{
    public class HReportGroup : HReportElement
    {
        private string legend;

        public HReportGroup(string legend)
        {
            this.legend = legend;
        }

        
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
            writer.WriteRaw(Environment.NewLine);
            writer.WriteStartElement("div");
            writer.WriteAttributeString("class", "hreport_group");

            writeBaseAttributes(writer);
            
            writer.WriteStartElement("div");
            writer.WriteAttributeString("class", "hreport_grouptitle");
            writer.WriteString(legend);
            writer.WriteEndElement();

            writer.WriteStartElement("div");
            writer.WriteAttributeString("class", "hreport_groupcontent");
            
            // Text and children go through the base writer, so nested elements render as usual
            // inside the content div.
            writeInnerContent(writer);
            
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

    }
}
