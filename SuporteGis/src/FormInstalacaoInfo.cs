using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ActualizadorGis;
using NorviTro;

namespace SuporteGis {
    /// <summary>
    /// Confirms the installation's server, main database and credentials, and loads the
    /// installation info from that database. Closes with OK only when the load succeeds.
    /// </summary>
    public class FormInstalacaoInfo : Form {
        private InstalacaoInfo instInfo;
        private TextBox textBoxServidor;
        private TextBox textBoxBD;
        private TextBox textBoxUtilizador;
        private TextBox textBoxPassword;

        private string pathHelpFile = "";
        public string PathHelpFile {
            get { return pathHelpFile; }
            set { pathHelpFile = value; }
        }

        /// <param name="permiteAlterar">Whether the connection fields may be edited.</param>
        public FormInstalacaoInfo(InstalacaoInfo instInfo, bool permiteAlterar) {
            this.instInfo = instInfo;

            textBoxServidor = adicionaCampo("Servidor:", instInfo.Servidor, 0, permiteAlterar);
            textBoxBD = adicionaCampo("BD principal:", instInfo.BDPrincipal, 1, permiteAlterar);
            textBoxUtilizador = adicionaCampo("Utilizador:", instInfo.UtilizadorBD, 2, permiteAlterar);
            textBoxPassword = adicionaCampo("Password:", instInfo.PassUtilBD, 3, permiteAlterar);
            textBoxPassword.UseSystemPasswordChar = true;

            // buttonOK has no DialogResult of its own, so the form closes with OK only when the
            // click handler sets it after a successful load.
            Button buttonOK = new Button();
            buttonOK.Text = "OK";
            buttonOK.Location = new Point(140, 130);
            buttonOK.Click += new EventHandler(buttonOK_Click);
            Button buttonCancelar = new Button();
            buttonCancelar.Text = "Cancelar";
            buttonCancelar.DialogResult = DialogResult.Cancel;
            buttonCancelar.Location = new Point(225, 130);
            Controls.Add(buttonOK);
            Controls.Add(buttonCancelar);
            AcceptButton = buttonOK;
            CancelButton = buttonCancelar;

            Text = Properties.Resources.TituloAplicacao + " - Instalação";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(315, 165);
            // KeyPreview lets the form see F1 even while a text box has focus.
            KeyPreview = true;
            KeyDown += new KeyEventHandler(FormInstalacaoInfo_KeyDown);
        }

        private TextBox adicionaCampo(string texto, string valor, int linha, bool permiteAlterar) {
            Label label = new Label();
            label.Text = texto;
            label.AutoSize = true;
            label.Location = new Point(12, 15 + linha * 28);
            TextBox textBox = new TextBox();
            textBox.Text = valor;
            textBox.ReadOnly = !permiteAlterar;
            // Rows are 28 pixels apart and each label sits 3 pixels below its box, e.g. row 3 puts
            // the box at y 96 and the label at 99, clear of the buttons at 130.
            textBox.Location = new Point(100, 12 + linha * 28);
            textBox.Width = 200;
            Controls.Add(label);
            Controls.Add(textBox);
            return textBox;
        }

        private void buttonOK_Click(object sender, EventArgs e) {
            instInfo.Servidor = textBoxServidor.Text.Trim();
            instInfo.BDPrincipal = textBoxBD.Text.Trim();
            instInfo.UtilizadorBD = textBoxUtilizador.Text.Trim();
            // The password is not trimmed, since leading or trailing spaces can be part of it.
            instInfo.PassUtilBD = textBoxPassword.Text;
            try {
                Cursor = Cursors.WaitCursor;
                // The edited values are already written into instInfo, so after a failed load the
                // caller's object keeps them while the dialog stays open.
                instInfo.CarregarDaBD();
            } catch (Exception ex) {
                ExceptionHandler.Mostrar(ex);
                // Returning without a DialogResult keeps the form open so the fields can be
                // corrected.
                return;
            } finally {
                Cursor = Cursors.Default;
            }
            DialogResult = DialogResult.OK;
        }

        private void FormInstalacaoInfo_KeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode != Keys.F1)
                return;
            try {
                // An empty pathHelpFile makes Process.Start throw, and the error is shown by the
                // handler below.
                ProcessStartInfo oInfo = new ProcessStartInfo(pathHelpFile);
                oInfo.UseShellExecute = true;
                Process.Start(oInfo);
            } catch (Exception ex) {
                ExceptionHandler.Mostrar(ex);
            }
        }
    }
}
