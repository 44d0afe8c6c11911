/*
 * Builds an HTML 4.01 report page from two trees of HReportElement, Head and Body, plus report
 * metadata collected when the object is created. WriteHTML and GetHTML each create an XmlWriter
 * over a file or a memory stream, store it in the shared xmlw field and call writeToXmlWriter.
 * That method writes the fixed page skeleton, asks Head and Body to write themselves into it, and
 * closes the writer. The private helpers write through xmlw, so they only work while one of those
 * calls is running. GetText walks Body instead and returns its plain text.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;

namespace NorviTro
{
    /// <summary>
    /// Gera um relatório em HTML
    /// </summary>
    public class HReport
    {
        /// <summary>
        /// Set anew by each WriteHTML or GetHTML call and used by every private writer helper;
        /// between calls it holds no usable writer.
        /// </summary>
        private XmlWriter xmlw;
        
        private string title;
        private string applicationName;
        private string applicationUser;
        private DateTime applicationDate;
        private string applicationLicense;
        /// <summary>
        /// Starts at -1; the footer shows it only when it is greater than zero, while its meta tag
        /// always carries it.
        /// </summary>
        private int carteira;
        private string applicationVersion;
        private DateTime dateCreated;
        private string computerName;
        private string domainUser;

        public string Title { get { return title; } }
        
        private XmlWriterSettings writerSettings;

        private HReportElement head;
        private HReportElement body;

        private bool exportMetadata;

        /// <summary>
        /// Se é exportada a informação do utilizador/licença/versão, etc.
        /// </summary>
        public bool ExportMetadata 
        {
            get { return exportMetadata; }
            set { exportMetadata = value; }
        }

        private bool createSectionIndex;

        /// <summary>
        /// Criar um índice das secções encontrado no corpo do relatório
        /// </summary>
        public bool CreateSectionIndex 
        {
            get { return createSectionIndex; }
            set { createSectionIndex = value; }
        }

        private bool fullWidth;
        public bool FullWidth
        {
            get { return fullWidth; }
            set { fullWidth = value; }
        }

        /// <summary>
        /// Cria um novo relatório HTML, com o título indicado
        /// </summary>
        /// <param name="reportTitle">Título inicial do relatório</param>
        public HReport(string reportTitle, Encoding reportEncoding)
        {
            this.title = reportTitle;
            writerSettings = new XmlWriterSettings();
            writerSettings.Indent = true;
            // With CheckCharacters off, text with characters invalid in XML is written instead of
            // throwing; the declaration is omitted so the output begins with the HTML doctype.
            writerSettings.CheckCharacters = false;
            // This encoding is used for the output bytes and is also named in the charset meta
            // tag, so the two agree.
            writerSettings.Encoding = reportEncoding;
            writerSettings.OmitXmlDeclaration = true;

            this.head = new HReportElement();
            this.body = new HReportElement();


            this.xmlw = null;

            // Dados
            
            Assembly asm = Assembly.GetEntryAssembly();

            // GetEntryAssembly returns null when the process has no managed entry point, for
            // example when it is called from unmanaged code; in that case a fixed name is used and
            // the version comes from this library.
            if (asm == null)
            {
                this.applicationName = "GIS Mediadores";
                asm = Assembly.GetExecutingAssembly();
                this.applicationVersion = asm.GetName().Version.ToString();
            }
            else
            {
                this.applicationName = asm.GetName().Name;
                this.applicationVersion = asm.GetName().Version.ToString();
            }

            this.applicationUser = this.domainUser = 
                string.Format("{0}\\{1}", Environment.UserDomainName, Environment.UserName);

            this.applicationLicense = ".";
            
            // One timestamp serves both, so ApplicationDate and DateCreated match unless
            // ApplicationDate is set afterwards.
            this.applicationDate = this.dateCreated = DateTime.Now;

            this.carteira = -1;

            this.computerName = Environment.MachineName;

            // Metadata is shown and no index is built unless the caller changes these before
            // writing.
            this.exportMetadata = true;

            this.createSectionIndex = false;
        }

        public string ApplicationName 
        {
            get { return applicationName; }
            set { applicationName = value; }
        }

        public string ApplicationUser
        {
            get { return applicationUser; }
            set { applicationUser = value; }
        }

        public DateTime ApplicationDate
        {
            get { return applicationDate; }
            set { applicationDate = value; }
        }

        public string ApplicationLicense
        {
            get { return applicationLicense; }
            set { applicationLicense = value; }
        }

        public int Carteira
        {
            get { return carteira; }
            set { carteira = value; }
        }

        /// <summary>
        /// Secção presente no HEAD do documento HTML
        /// Utilizado para criar o conteúdo do cabeçalho do documento HTML
        /// </summary>
        public HReportElement Head { get { return head; } set { head = value; } }
        
        /// <summary>
        /// Secção de conteúdo deste documento HTML
        /// </summary>
        public HReportElement Body { get { return body; } set { body = value; } }

        public void WriteHTML(string filePath)
        {
            // The using disposes the writer even if writing throws; on success writeToXmlWriter
            // has already closed it.
            using (xmlw = XmlWriter.Create(filePath, writerSettings))
            {
                writeToXmlWriter();
            }
        }

        public string GetHTML()
        {
            
            using (var writeTo = new MemoryStream())
            {
                // The writer is disposed before the stream is read so all buffered output reaches
                // it; XmlWriter.Create over a stream leaves the stream open by default, so it can
                // still be rewound.
                using (xmlw = XmlWriter.Create(writeTo, writerSettings))
                {
                    writeToXmlWriter();
                }
                writeTo.Seek(0, SeekOrigin.Begin);

                // The text is decoded with the same encoding used to write it, and the reader
                // skips any byte order mark at the start.
                using (StreamReader rdr = new StreamReader(writeTo, writerSettings.Encoding))
                {
                    return rdr.ReadToEnd();
                }
            }
        }



        private void writeToXmlWriter()
        {
            // The doctype comes first, before the html element, because no XML declaration is
            // written.
            xmlw.WriteDocType("html", "-//W3C//DTD HTML 4.01 Transitional//EN", "http://www.w3.org/TR/html4/loose.dtd", null);
            xmlw.WriteStartElement("html");

            xmlw.WriteStartElement("head");

            xmlw.WriteElementString("title", title);

            // The meta tags from here on carry the metadata fields and are written whatever
            // ExportMetadata says; that flag only controls the visible header and footer.
            writeElementAndAttributes("meta", null,
                "http-equiv", "content-type",
                "content", string.Format("text/html;charset={0}", writerSettings.Encoding.BodyName));

            writeElementAndAttributes("meta", null,
                "name", "ApplicationName",
                "content", applicationName);

            writeElementAndAttributes("meta", null,
                "name", "ApplicationUser",
                "content", applicationUser);

            writeElementAndAttributes("meta", null,
                "name", "ApplicationDate",
                "content", applicationDate.ToString());

            writeElementAndAttributes("meta", null,
                "name", "ApplicationLicense",
                "content", applicationLicense);

            writeElementAndAttributes("meta", null,
                "name", "ApplicationVersion",
                "content", applicationVersion);

            writeElementAndAttributes("meta", null,
                "name", "Carteira",
                "content", carteira.ToString());

            writeElementAndAttributes("meta", null,
                "name", "DateCreated",
                "content", dateCreated.ToString());

            writeElementAndAttributes("meta", null,
                "name", "ComputerName",
                "content", computerName);

            writeElementAndAttributes("meta", null,
                "name", "DomainUser",
                "content", domainUser);

            writeElementAndAttributes("meta", null,
                "http-equiv", "X-UA-Compatible",
                "content", "IE=edge");

            // An empty string rather than null makes the writer close the start tag and write a
            // separate </script>, so the element is not emitted self-closed.
            writeElementAndAttributes("script", "",
                "type", "text/javascript",
                "src", "http://ajax.googleapis.com/ajax/libs/jquery/1.4.2/jquery.min.js");

            writeStartElementAndAttributes("script", "type", "text/javascript");
            // The script and CSS text come from resources and are written raw, so characters such
            // as < and & in them stay unescaped.
            xmlw.WriteRaw(Properties.Resources.HReportJavaScript);
            xmlw.WriteEndElement();

            writeStartElementAndAttributes("style", "type", "text/css");
            xmlw.WriteRaw(Properties.Resources.HReportCSS);
            xmlw.WriteEndElement();

            // Head's elements go inside head after the built-in tags, and then head is closed.
            Head.WriteHTML(xmlw);
            xmlw.WriteEndElement();

            xmlw.WriteStartElement("body");

            writeStartElementAndAttributes("div", "id", "hreport_content");

            // Unless FullWidth is set, the content div gets a class that limits its width.
            if (!fullWidth)
            {
                // The div's start tag is still open, so this adds a second attribute to it.
                xmlw.WriteAttributeString("class", "hreport_content_max_width");
            }

            if (exportMetadata)
            {
                writeStartElementAndAttributes("div", "id", "hreport_metadata");

                writeElementAndAttributes("span", applicationName,
                    "style", "float:left");
                
                writeElementAndAttributes("span", applicationDate.ToString("yyyy-MM-dd"),
                    "style", "float:right");

                // The license text follows the two floated spans as escaped text inside the same
                // div.
                xmlw.WriteString(applicationLicense);

                xmlw.WriteEndElement();
            }

            writeElementAndAttributes("div", title, "id", "hreport_title");

            // The index lists only direct children of Body that are HReportSection; sections
            // nested deeper get no entry.
            if (createSectionIndex)
            {
                writeStartElementAndAttributes("div", "id", "hreport_index", "class", "hreport_section");

                writeStartElementAndAttributes("div", "id", "hreport_indexheader", "class", "hreport_sectiontitle");

                // The span and content ids given to hreport_toggleSection follow the same pattern
                // HReportSection uses for its own toggle, so the index is built like a section.
                writeStartElementAndAttributes("span", "id", "hreport_mmcontrolindex", "class", "mmcontrolSection",
                    "onclick", "hreport_toggleSection('hreport_mmcontrolindex','hreport_indexcontent')");
                writeStartElementAndAttributes("a", "title", "Contrair secção");
                xmlw.WriteRaw("&minus;");
                xmlw.WriteEndElement();
                xmlw.WriteEndElement();

                xmlw.WriteString("Índice");

                xmlw.WriteEndElement();


                writeStartElementAndAttributes("div", "id", "hreport_indexcontent", "class", "hreport_sectioncontent");

                xmlw.WriteStartElement("ul");
                foreach (HReportElement hre in this.Body.Children)
                {
                    if (hre is HReportSection)
                    {
                        HReportSection hrs = (HReportSection)hre;
                        xmlw.WriteStartElement("li");
                        // The href "#" + Id points at the named anchor HReportSection writes with
                        // its Id; a section with id resumo gives href #resumo.
                        writeElementAndAttributes("a", hrs.Title, "href", "#" + hrs.Id);
                        xmlw.WriteEndElement();
                    }
                }
                xmlw.WriteEndElement();

                xmlw.WriteEndElement(); //hreport_indexcontent

                xmlw.WriteEndElement(); //hreport_index
            }

            writeStartElementAndAttributes("div", "id", "hreport_main");
            // Body writes its elements inside hreport_main.
            Body.WriteHTML(xmlw);
            xmlw.WriteEndElement();

            if (exportMetadata)
            {
                writeStartElementAndAttributes("div", "id", "hreport_rodape");

                string userdetail = string.Format("[{0}]", applicationUser);
                if (carteira > 0)
                {
                    userdetail += string.Format("[{0}]", carteira);
                }

                writeElementAndAttributes("span", userdetail,"style", "float:right");

                xmlw.WriteRaw("&copy; ");

                string companyName;
                // The company comes from this library's AssemblyCompany attribute; if that
                // attribute is absent the cast gives null and reading Company throws, so the catch
                // supplies a fixed name.
                try
                {
                    companyName = ((AssemblyCompanyAttribute)(Attribute.GetCustomAttribute(
                        Assembly.GetExecutingAssembly(), typeof(AssemblyCompanyAttribute), false)))
                        .Company;
                }
                catch (Exception)
                {
                    companyName = "Fabrikam Lda";
                }

                xmlw.WriteString(companyName);

                xmlw.WriteEndElement();
            }

            // These three calls close hreport_content, body and html, in that order.
            xmlw.WriteEndElement();

            xmlw.WriteEndElement();
            xmlw.WriteEndElement();

            // The writer is closed here as well as by the caller's using, so the output is
            // complete when this method returns.
            xmlw.Flush();
            xmlw.Close();
        }

        /// <summary>
        /// Método auxiliar para escrever o início de um elemento. Não escreve o fim do elemento
        /// </summary>
        /// <param name="name">Nome do elemento a criar</param>
        /// <param name="attributes">Par de nome:valor para os atributos do elemento</param>
        private void writeStartElementAndAttributes(string name, params object[] attributes)
        {
            xmlw.WriteStartElement(name);
            // Names and values must come in pairs; an odd count throws, but only after the start
            // tag has been written.
            if (attributes.Length % 2 != 0)
            {
                // Erro, é suposto ser par
                throw new ArgumentOutOfRangeException("attributes");
            }
            for (int i = 0; i < attributes.Length; i += 2)
            {
                // Each pair is a name followed by a value, both taken through ToString, e.g.
                // ("div", "id", "a", "class", "b") gives <div id="a" class="b">.
                xmlw.WriteAttributeString(attributes[i].ToString(), attributes[i + 1].ToString());
            }
        }

        /// <summary>
        /// Método auxiliar para escrever um elemento completo, incluindo a sua abertura e fecho
        /// </summary>
        /// <param name="name">Nome do elemento a criar</param>
        /// <param name="value">Valor a escrever. Se null, não escreve nenhum valor</param>
        /// <param name="attributes">Par de nome:valor para os atributos do elemento</param>
        private void writeElementAndAttributes(string name, object value, params object[] attributes)
        {
            writeStartElementAndAttributes(name, attributes);
            // A null value writes no content, so the element may come out self-closed; WriteValue
            // escapes any text it writes.
            if (value != null)
            {
                xmlw.WriteValue(value);
            }
            xmlw.WriteEndElement();
        }

        /// <summary>
        /// Retorna o texto completo deste documento HTML
        /// </summary>
        /// <returns></returns>
        public string GetText()
        {
            StringBuilder sb = new StringBuilder();
            // Only Body is walked; the title, Head and metadata are not part of the text.
            writeToTextWriter(new StringWriter(sb), Body);
            return sb.ToString();
        }

        /// <summary>
        /// Works depth-first: the element's own text, if not blank, is written as one line before
        /// the text of its children, in child order.
        /// </summary>
        private void writeToTextWriter(TextWriter tw, HReportElement elem)
        {
            if (elem.Text.Trim() != "")
            {
                tw.WriteLine(elem.Text);
            }
            foreach (HReportElement child in elem.Children)
            {
                writeToTextWriter(tw, child);
            }
        }
    }
}
