/*
 * Shows an HReport as HTML in a modal window with an embedded browser. The constructor walks the
 * report tree once to fill the Índice and Copiar tabelas submenus, and each item keeps an element
 * id. The Shown handler writes the HTML into a blank browser document, or a report describing the
 * error when GetHTML throws XmlException. Only then does it enable the menu and scroll to the
 * requested section. Menu handlers look up elements in that written document, so their ids must
 * match those the report emits, with tables carrying a table_ prefix.
 */
namespace NorviTro
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml;

    /// <summary>
    /// Form para apresentar relatórios nos formatos HTML e XML.
    /// </summary>
    public class HReportForm : Form
    {
        /// <summary>
        /// Report being shown; it also supplies the plain text for the error report built when its
        /// HTML cannot be produced.
        /// </summary>
        HReport report;
        /// <summary>
        /// Id of the element scrolled into view once the document is written; null or empty means
        /// no scrolling.
        /// </summary>
        string elementoAtivoId;

        private System.ComponentModel.IContainer components;
        private WebBrowser webBrowser1;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem printToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem printPreviewToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem copiarTabelasToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem indiceToolStripMenuItem;

        // Seccção a visualizar em primeiro lugar
        public string ElementoAtivoId
        {
            get { return this.elementoAtivoId; }
            set { this.elementoAtivoId = value; }
        }


        /// <summary>
        /// Constructor da classe HReportForm. 
        /// </summary>
        public HReportForm(HReport report)
        {
            InitializeComponent();

            this.Text = report.Title;
            this.report = report;
            // The menu stays disabled until the Shown handler has written the document, because
            // every menu handler reads webBrowser1.Document.
            this.menuStrip1.Enabled = false;
            this.webBrowser1.AllowNavigation = false;

            this.adicionarFilhosAoMenu(report.Body);
            // The index is enabled only with at least two section items, while table copying needs
            // just one table item.
            this.indiceToolStripMenuItem.Enabled = this.indiceToolStripMenuItem.DropDownItems.Count > 1;
            this.copiarTabelasToolStripMenuItem.Enabled = this.copiarTabelasToolStripMenuItem.DropDownItems.Count > 0;
        }

        /// <summary>
        /// Apresenta o relatório.
        /// </summary>
        public static void ShowForm(HReport report)
        {
            ShowForm(report, null);
        }

        public static void ShowForm(HReport report, string idSection)
        {
            HReportForm form = new HReportForm(report);
            if (!string.IsNullOrEmpty(idSection))
            {
                form.ElementoAtivoId = idSection;
            }
            // Modal: returns only when the viewer is closed. A closed modal form is not disposed
            // by Close, so it is disposed here.
            form.ShowDialog();
            form.Dispose();
        }

        private void HReportForm_Shown(object sender, EventArgs e)
        {
            string reportSource = "";

            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            try
            {
                // Loading a blank page first gives the browser a Document, which OpenNew then
                // replaces with an empty one to write into.
                this.webBrowser1.Navigate("about:blank");
                this.webBrowser1.Document.OpenNew(true);
                //Valida o XHTML
                try
                {
                    // GetHTML can throw XmlException, and the catch swaps in a report that
                    // describes the error instead of leaving the window empty.
                    reportSource = this.report.GetHTML();
                }
                catch (XmlException xe)
                {
                    reportSource = this.buildFromXMLException(xe).GetHTML();
                }

                this.webBrowser1.Document.Write(reportSource);
                // The pause and DoEvents let the browser process the written content before ids
                // are looked up and the menu is enabled.
                Thread.Sleep(100);
                Application.DoEvents();

                this.menuStrip1.Enabled = true;

                if (!string.IsNullOrEmpty(this.elementoAtivoId))
                {
                    HtmlElement layer = this.webBrowser1.Document.GetElementById(this.elementoAtivoId);
                    // An unknown id is ignored silently here, whereas the index menu shows an
                    // error for one.
                    if (layer != null)
                    {
                        layer.ScrollIntoView(true);
                    }
                }
            }
            finally
            {
                // Restores the cursor even when writing the document throws.
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Builds a two-section report with the exception message as a heading and the original
        /// report's plain text as a paragraph, so the content is still readable.
        /// </summary>
        private HReport buildFromXMLException(XmlException xe)
        {
            HReport report = new HReport("Não é possível apresentar o relatório", Encoding.UTF8);
            HReportSection section1 = (HReportSection)report.Body.AddChild(new HReportSection("Descrição do problema", "exception"));
            section1.AddChild(HReportBlockTypes.h1, xe.Message);

            HReportSection section2 = (HReportSection)report.Body.AddChild(new HReportSection("Texto do relatório", "texto"));
            section2.AddChild(HReportBlockTypes.p, this.report.GetText());

            return report;
        }


        /// <summary>
        /// Monta os submenus Índice e Copiar tabela com as considerações:
        ///  - Só as secções são consideradas para o menu índice
        ///  - Todas as tabelas grelha com id são consideradas
        /// </summary>
        /// <param name="elementoPai"></param>
        private void adicionarFilhosAoMenu(HReportElement elementoPai)
        {
            HReportSection section;
            System.Windows.Forms.ToolStripMenuItem sectionMenuItem;
            HReportTableGrid tableElement;
            System.Windows.Forms.ToolStripMenuItem tableMenuItem;

            // Depth-first in document order: each child gets its item before its descendants, so
            // nested sections appear flat in the index. Example: Body > A > (B, grid T with id t1)
            // yields Índice A, B and Copiar tabelas T.
            foreach (HReportElement child in elementoPai.Children)
            {
                // Only sections, and grid tables with a non-empty id, produce items; any other
                // element contributes only through its children.
                if (child is HReportSection)
                {
                    section = (HReportSection)child;
                    sectionMenuItem = new System.Windows.Forms.ToolStripMenuItem(section.Title, null, new System.EventHandler(this.seccaoToolStripMenuItem_Click));
                    // The section id is kept in Name, and seccaoToolStripMenuItem_Click reads it
                    // back to find the element.
                    sectionMenuItem.Name = section.Id;
                    this.indiceToolStripMenuItem.DropDownItems.Add(sectionMenuItem);
                }
                else if (child is HReportTableGrid && child.Id != "")
                {
                    tableElement = (HReportTableGrid)child;
                    tableMenuItem = new System.Windows.Forms.ToolStripMenuItem(tableElement.Caption, null, new System.EventHandler(this.tabelaToolStripMenuItem_Click));
                    // Stores the bare table id; the click handler adds the table_ prefix that
                    // HReportTable.WriteHTML puts on the table, so id vendas is looked up as
                    // table_vendas.
                    tableMenuItem.Name = tableElement.Id;
                    this.copiarTabelasToolStripMenuItem.DropDownItems.Add(tableMenuItem);
                }
                // Recursion runs for every child, sections and tables included, so elements nested
                // inside them are also found.
                adicionarFilhosAoMenu(child);
            }
        }

        private void seccaoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var item = (ToolStripDropDownItem)sender;
            string idSection = item.Name;
            try
            {
                // GetElementById returns null for an id not in the document, and the resulting
                // NullReferenceException is what leads to the error message.
                this.webBrowser1.Document.GetElementById(idSection).ScrollIntoView(true);
            }
            catch (NullReferenceException)
            {
                MessageBox.Show(string.Format("Não é possível concluir a operação pretendida. Secção inexistente {0}", idSection), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void tabelaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var item = (ToolStripDropDownItem)sender;
            string idTable = string.Format("table_{0}", item.Name);
            try
            {
                // Copies the table's markup as plain text, not the rendered table.
                Clipboard.SetText(this.webBrowser1.Document.GetElementById(idTable).OuterHtml);
            }
            catch (NullReferenceException)
            {
                MessageBox.Show(string.Format("Não é possível concluir a operação pretendida. Secção inexistente {0}", idTable), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception exc)
            {
                // Any other failure, such as a clipboard error, is shown with its own message.
                MessageBox.Show(string.Format("Não é possível concluir a operação pretendida. {0}", exc.Message), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var saveFileDialog = new SaveFileDialog();
            saveFileDialog.DefaultExt = "html";
            saveFileDialog.AddExtension = true;
            saveFileDialog.Filter = "Ficheiros HTML (*.html)|*.html";
            saveFileDialog.RestoreDirectory = true;

            // Cancelling ends here without writing anything.
            if (saveFileDialog.ShowDialog(this) == DialogResult.Cancel)
            { return; }

            try
            {
                // Saves the browser's DocumentText rather than regenerating HTML from the report;
                // write failures are shown to the user instead of propagating.
                File.WriteAllText(saveFileDialog.FileName, webBrowser1.DocumentText);
            }
            catch (Exception exc)
            {
                MessageBox.Show(string.Format("Não é possível concluir a operação pretendida. {0}", exc.Message), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void printToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Uses the browser's own print dialog, so printing reflects the document as rendered.
            webBrowser1.ShowPrintDialog();
        }

        private void printPreviewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            webBrowser1.ShowPrintPreviewDialog();
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Copy and SelectAll act on the selection inside the browser document, not on the
            // form's controls.
            webBrowser1.Document.ExecCommand("Copy", true, null);
        }

        private void selectAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            webBrowser1.Document.ExecCommand("SelectAll", true, null);
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer components are released only on explicit disposal, not on the finalizer
            // path.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HReportForm));
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.printToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printPreviewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.copiarTabelasToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.indiceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // webBrowser1
            // 
            this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser1.Location = new System.Drawing.Point(0, 24);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.Size = new System.Drawing.Size(932, 529);
            this.webBrowser1.TabIndex = 1;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.editToolStripMenuItem,
            this.indiceToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(932, 24);
            this.menuStrip1.TabIndex = 2;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveToolStripMenuItem,
            this.toolStripSeparator3,
            this.printToolStripMenuItem,
            this.printPreviewToolStripMenuItem,
            this.toolStripSeparator4,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(56, 20);
            this.fileToolStripMenuItem.Text = "&Ficheiro";
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("saveToolStripMenuItem.Image")));
            this.saveToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.G)));
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
            this.saveToolStripMenuItem.Text = "&Guardar";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(160, 6);
            // 
            // printToolStripMenuItem
            // 
            this.printToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("printToolStripMenuItem.Image")));
            this.printToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.printToolStripMenuItem.Name = "printToolStripMenuItem";
            this.printToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.P)));
            this.printToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
            this.printToolStripMenuItem.Text = "&Imprimir";
            this.printToolStripMenuItem.Click += new System.EventHandler(this.printToolStripMenuItem_Click);
            // 
            // printPreviewToolStripMenuItem
            // 
            this.printPreviewToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("printPreviewToolStripMenuItem.Image")));
            this.printPreviewToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.printPreviewToolStripMenuItem.Name = "printPreviewToolStripMenuItem";
            this.printPreviewToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
            this.printPreviewToolStripMenuItem.Text = "Previsualizar";
            this.printPreviewToolStripMenuItem.Click += new System.EventHandler(this.printPreviewToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(160, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
            this.exitToolStripMenuItem.Text = "&Fechar";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyToolStripMenuItem,
            this.selectAllToolStripMenuItem,
            this.toolStripSeparator2,
            this.copiarTabelasToolStripMenuItem});
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new System.Drawing.Size(50, 20);
            this.editToolStripMenuItem.Text = "&Copiar";
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("copyToolStripMenuItem.Image")));
            this.copyToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(243, 22);
            this.copyToolStripMenuItem.Text = "&Copiar texto selecionado";
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // selectAllToolStripMenuItem
            // 
            this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
            this.selectAllToolStripMenuItem.Size = new System.Drawing.Size(243, 22);
            this.selectAllToolStripMenuItem.Text = "Seleccionar &tudo";
            this.selectAllToolStripMenuItem.Click += new System.EventHandler(this.selectAllToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(240, 6);
            // 
            // copiarTabelasToolStripMenuItem
            // 
            this.copiarTabelasToolStripMenuItem.Name = "copiarTabelasToolStripMenuItem";
            this.copiarTabelasToolStripMenuItem.Size = new System.Drawing.Size(243, 22);
            this.copiarTabelasToolStripMenuItem.Text = "Co&piar tabelas";
            // 
            // indiceToolStripMenuItem
            // 
            this.indiceToolStripMenuItem.Name = "indiceToolStripMenuItem";
            this.indiceToolStripMenuItem.Size = new System.Drawing.Size(48, 20);
            this.indiceToolStripMenuItem.Text = "Índ&ice";
            // 
            // HReportForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(932, 553);
            this.Controls.Add(this.webBrowser1);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "HReportForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "GIS Mediadores";
            this.Shown += new System.EventHandler(this.HReportForm_Shown);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
