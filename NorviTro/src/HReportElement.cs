using System;
using System.Collections.Generic;
using System.Net;
using System.Xml;
using System.Text.RegularExpressions;

namespace NorviTro
{
    /// <summary>
    /// Estrutura base para obtenção de HTMLs de acordo com a medida
    /// </summary>
    public class HReportElement
    {
        protected string tag;
        string id;
        private HReportStyles styles;
        private string text = "";
        private Dictionary<string, string> attributes;

        private static readonly Regex rgURLConverter = new Regex(@"(?<!\"")((www\.|(http|https|ftp|news|file)+\:\/\/)[_.a-z0-9-]+\.[a-z0-9\/_:@=.+?,##%&amp;~-]*[^.|\'|\# |!|\(|?|,| |>|<|;|\)])(?!\"")",
                                     RegexOptions.Compiled |
                                     RegexOptions.IgnoreCase |
                                     RegexOptions.CultureInvariant |
                                     RegexOptions.ExplicitCapture);
        /// <summary>
        /// When true, Text is written unescaped. Only AppendText with the raw type sets it.
        /// </summary>
        private bool writeRaw;

        /// <summary>
        /// Identificador do elemento dentro do corpo do documento HTML
        /// </summary>
        public string Id
        {
            // The getter trims, while writeBaseAttributes writes the raw field. So an id with
            // surrounding spaces is searched and rendered differently.
            get { return id.Trim(); }
            set { id = value; }
        }

        /// <summary>
        /// Contém uma colecção de estilos assinalados para este elemento.
        /// Caso seja suportado, traduz-se no atributo class do HTML correspondente.
        /// </summary>
        public HReportStyles Styles
        {
            get { return styles; }
            set { styles = value; }
        }

        /// <summary>
        /// Texto ágil no corpo do elemento
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        private List<HReportElement> children;

        /// <summary>
        /// Colecção de elementos filhos deste elemento HTML
        /// </summary>
        public List<HReportElement> Children { get { return children; } }

        /// <summary>
        /// Criar um novo elemento, sem definir o tipo, identificador e estilos
        /// </summary>
        public HReportElement()
        {
            // The default element has no tag, so it only groups its children in the output. Head
            // and Body are created this way.
            tag = "";
            id = "";
            styles = HReportStyles.none;
            attributes = new Dictionary<string, string>();
            children = new List<HReportElement>();
        }

        /// <summary>
        /// Criar um novo elemento do tipo indicado e com o identificador e estilos indicados
        /// </summary>
        /// <param name="tag">Tipo do elemento HTML a criar</param>
        /// <param name="id">Identificador do elemento</param>
        /// <param name="styles">Estilos associados ao elemento</param>
        public HReportElement(string tag, string id, HReportStyles styles)
        {
            // tag and id must not be null here, because Trim is called on them.
            this.tag = tag.Trim();
            this.id = id.Trim();
            this.styles = styles;
            this.attributes = new Dictionary<string, string>();
            this.children = new List<HReportElement>();
        }

        /// <summary>
        /// Assinala um atributo associado a este elemento, para ser exportado na altura
        /// de geração do HTML.
        /// Caráctere que não os não suportados são convertidos para entidades HTML.
        /// Utilize este método para atribuir os atributos style/class.
        /// </summary>
        /// <param name="attributeName">Nome do atributo</param>
        /// <param name="attributeValue">Valor do atributo</param>
        public virtual void SetAttribute(string attributeName, string attributeValue)
        {
            // The id is kept in its own field so that GetElementById and sections can use it. A
            // dictionary copy would make a second id attribute appear on output.
            if (attributeName.ToLower() == "id")
            {
                // O atributo id não deve ser definido desta forma.
                throw new ArgumentOutOfRangeException("attributeName", "O atributo id não pode ser definido deste modo. Utilize a propriedade respectiva.");
            }
            // Setting the same name again overwrites the earlier value instead of adding a
            // duplicate attribute.
            attributes[attributeName] = attributeValue;
        }

        /// <summary>
        /// Inclui um elemento filho no objecto respectivo.
        /// </summary>
        /// <param name="elemento"></param>
        /// <returns>O próprio elemento indicado</returns>
        public HReportElement AddChild(HReportElement elemento)
        {
            children.Add(elemento);
            return elemento;
        }

        /// <summary>
        /// Importa os elementos filhos de outro HReportElement
        /// </summary>
        /// <param name="elemento"></param>
        public void AddChildrenFrom(HReportElement elemento)
        {
            // The child objects are shared, not copied. Both elements then hold the same
            // instances, and a later change to one shows up in both.
            children.AddRange(elemento.Children);
        }

        /// <summary>
        /// Inclui um elemento filho no objecto respectivo.
        /// </summary>
        /// <param name="blockType">Tipo de elemento HTML a criar</param>
        /// <param name="styles">Estilo do elemento a criar</param>
        /// <param name="texto">Texto introdutório do elemento</param>
        /// <returns>O novo elemento HTML criado</returns>
        public HReportElement AddChild(HReportBlockTypes blockType, HReportStyles styles, string texto)
        {
            // The enum member name becomes the HTML tag, so enum names must be valid element
            // names.
            HReportElement child = new HReportElement(blockType.ToString(), "", styles);
            child.Text = texto;
            if (blockType == HReportBlockTypes.pre)
            {
                // Line breaks inside pre are kept as they are. Elsewhere, each newline in Text
                // becomes a br element.
                child.convertNewLineToBr = false;
            }
            return AddChild(child);
        }

        /// <summary>
        /// Inclui um elemento filho no objecto respectivo
        /// </summary>
        /// <param name="blockType">Tipo de elemento HTML a criar</param>
        /// <param name="texto">Texto introdutório do elemento</param>
        /// <returns>O novo elemento HTML criado</returns>
        public HReportElement AddChild(HReportBlockTypes blockType, string texto)
        {
            return AddChild(blockType, HReportStyles.none, texto);
        }

        /// <summary>
        /// Inclui um elemento filho no objecto respectivo
        /// </summary>
        /// <param name="blockType">Tipo de elemento HTML a criar</param>
        /// <returns>O novo elemento HTML criado</returns>
        public HReportElement AddChild(HReportBlockTypes blockType)
        {
            return AddChild(blockType, HReportStyles.none, "");
        }

        /// <summary>
        /// Inclui um elemento filho no objecto respectivo
        /// </summary>
        /// <param name="blockType">Tipo de elemento HTML a criar</param>
        /// <param name="styles">Estilos aplicados ao novo elemento</param>
        /// <returns>O novo elemento HTML criado</returns>
        public HReportElement AddChild(HReportBlockTypes blockType, HReportStyles styles)
        {
            return AddChild(blockType, styles, "");
        }

        /// <summary>
        /// Inclui um parágrafo filho no objecto respectivo.
        /// </summary>
        /// <param name="texto">Texto introdutório do elemento</param>
        /// <returns>O novo elemento HTML criado</returns>
        public HReportElement AddChild(string texto)
        {
            return AddChild(HReportBlockTypes.p, HReportStyles.none, texto);
        }

        /// <summary>
        /// Inclui uma nova linha de texto com formatação HTML suportada
        /// na altura de criar o HTML
        /// </summary>
        /// <param name="textType">Tipo da linha a escrever</param>
        /// <param name="styles">Estilos adicionais ao parágrafo</param>
        /// <param name="texto">Texto a escrever</param>
        /// <returns>O próprio HReportElement, para encadear a escrita de texto</returns>
        public HReportElement AppendText(HReportTextTypes textType, HReportStyles styles, string texto)
        {
            // The none and raw types get an empty tag, so their text is written straight into the
            // parent with no wrapping element.
            string append = textType.ToString();
            if ((textType == HReportTextTypes.none) || (textType == HReportTextTypes.raw))
            {
                append = "";
            }
            HReportElement hrel = new HReportElement(append, "", styles);

            // URL conversion makes a raw child, so the text is HTML-encoded before the links are
            // added: any < or & in texto reaches the HTML as an entity.
            if ((textType != HReportTextTypes.raw) && ConvertTextURLsToLinks)
            {
                HReportElement temp = new HReportElement("", "", HReportStyles.none);
                temp.AppendText(HReportTextTypes.raw, rgURLConverter.Replace(WebUtility.HtmlEncode(texto), @"<a href=""$0"" target=""_blank"">$0</a>"));
                hrel.AddChild(temp);
            }
            else
            {
                hrel.Text = texto;
            }

            if (textType == HReportTextTypes.raw)
            {
                hrel.writeRaw = true;
            }

            AddChild(hrel);
            // Returns this, not the new child, so that calls can be chained on the same parent.
            return this;
        }

        /// <summary>
        /// Inclui uma nova linha de texto com formatação HTML suportada
        /// na altura de criar o HTML
        /// </summary>
        /// <param name="textType">Tipo da linha a escrever</param>
        /// <param name="texto">Texto a escrever</param>
        /// <returns>O próprio HReportElement, para encadear a escrita de texto</returns>
        public HReportElement AppendText(HReportTextTypes textType, string texto)
        {
            return AppendText(textType, HReportStyles.none, texto);
        }

        /// <summary>
        /// Inclui uma nova linha de texto com formatação HTML suportada
        /// na altura de criar o HTML
        /// </summary>
        /// <param name="texto">Texto a escrever</param>
        /// <returns>O próprio HReportElement, para encadear a escrita de texto</returns>
        public HReportElement AppendText(string texto)
        {
            return AppendText(HReportTextTypes.none, HReportStyles.none, texto);
        }

        /// <summary>
        /// Inclui uma quebra de linha no texto
        /// </summary>
        /// <returns>O próprio HReportElement, para encadear a escrita de texto</returns>
        public HReportElement AppendBR()
        {
            return AppendText(HReportTextTypes.raw, "<br />");
        }

        /// <summary>
        /// Gera um link/hiperligação para o endereço indicado, que abrirá numa
        /// nova janela.
        /// </summary>
        public HReportElement AppendLink(string link, string texto)
        {
            // A null or empty text shows the address itself as the link text.
            if (string.IsNullOrEmpty(texto))
            {
                texto = link;
            }
            // Written raw, with the values HTML-encoded, so a quote in link cannot close the href.
            return AppendText(HReportTextTypes.raw, string.Format("<a href='{0}' target='_blank'>{1}</a>", WebUtility.HtmlEncode(link), WebUtility.HtmlEncode(texto)));
        }

        /// <summary>
        /// Percorre todos os elementos deste elemento e retorna o encontrado com o Id respectivo
        /// </summary>
        /// <param name="id">Identificador do elemento filho a retornar</param>
        /// <returns></returns>
        public HReportElement GetElementById(string id)
        {
            // The match is case-insensitive. Only direct children are searched, not deeper ones,
            // and the first match wins. If nothing matches, the method throws instead of returning
            // null.
            id = id.ToLower();
            foreach (HReportElement child in children)
            {
                if (child.Id.ToLower() == id)
                {
                    return child;
                }
            }
            throw new KeyNotFoundException(string.Format("O id {0} não existe na lista.", id));
        }

        /// <summary>
        /// Reescreve o elemento HTML, para o dispositivo de escrita indicado
        /// </summary>
        /// <param name="writer"></param>
        public virtual void WriteHTML(XmlWriter writer)
        {
            if (tag != "")
            {
                // The raw newline only adds line breaks to the source. Indent does not apply to
                // content after raw writes.
                writer.WriteRaw(Environment.NewLine);
                writer.WriteStartElement(tag);
                writeBaseAttributes(writer);
            }
            
            writeInnerContent(writer);

            if (tag != "")
            {
                writer.WriteEndElement();
            }
        }

        protected void writeBaseAttributes(XmlWriter writer)
        {
            if (id != "")
            {
                writer.WriteAttributeString("id", id);
            }
            if (styles != HReportStyles.none)
            {
                // An explicit "class" attribute replaces the one built from styles. The comma
                // removal turns a flags value such as "a, b" into the class list "a b".
                if (!attributes.ContainsKey("class"))
                {
                    writer.WriteAttributeString("class", styles.ToString().Replace(",", ""));
                }
            }
            foreach (KeyValuePair<string, string> pair in attributes)
            {
                writer.WriteAttributeString(pair.Key, pair.Value);
            }
        }

        protected void writeInnerContent(XmlWriter writer)
        {
            if (text.Trim() != "")
            {
                if (convertNewLineToBr)
                {
                    // Only Environment.NewLine splits lines. A lone \n stays inside the text, and
                    // a trailing newline gives a br with nothing after it.
                    string[] lines = text.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
                    int i;
                    for (i = 0; i < lines.Length - 1; i++)
                    {
                        writeRS(writer, lines[i]);                        
                        writer.WriteElementString("br", null);
                    }
                    // After the loop, i is Length - 1, so the last line is written without a br
                    // after it.
                    writeRS(writer, lines[i]);
                }
                else
                {
                    writeRS(writer, text);
                }
            }

            foreach (HReportElement child in children)
            {
                child.WriteHTML(writer);
            }
        }

        private void writeRS(XmlWriter writer, string content)
        {
            if (writeRaw)
            {
                writer.WriteRaw(content);
            }
            else
            {
                writer.WriteString(content);
            }
        }

        /// <summary>
        /// The default is true. Only AddChild with the pre block type turns it off.
        /// </summary>
        private bool convertNewLineToBr = true;

        private bool _convertTextURLsToLinks;
        public bool ConvertTextURLsToLinks 
        {
            get { return _convertTextURLsToLinks; }
            set { _convertTextURLsToLinks = value; }
        }
    }
}
