using System;
using System.Drawing;
using System.Windows.Forms;
using NorviTro;

namespace SuporteGis {
    /// <summary>
    /// Resets the FE user's password in the FE database (SQLUpdatePassFE).
    /// </summary>
    public class FormResetPasswordFE : Form {
        private FEUtil feUtil;
        private Label labelBD;

        /// <summary>
        /// Builds the dialog in code. Fechar has DialogResult.Cancel and is also the CancelButton,
        /// so both the button and Esc close the dialog without resetting anything.
        /// </summary>
        public FormResetPasswordFE() {
            feUtil = new FEUtil();

            labelBD = new Label();
            labelBD.AutoSize = true;
            labelBD.Location = new Point(12, 15);
            Button buttonReset = new Button();
            buttonReset.Text = "Reset";
            buttonReset.Location = new Point(110, 50);
            buttonReset.Click += new EventHandler(buttonReset_Click);
            Button buttonFechar = new Button();
            buttonFechar.Text = "Fechar";
            buttonFechar.DialogResult = DialogResult.Cancel;
            buttonFechar.Location = new Point(195, 50);
            Controls.Add(labelBD);
            Controls.Add(buttonReset);
            Controls.Add(buttonFechar);
            CancelButton = buttonFechar;

            Text = "Reset utilizador FE";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(285, 85);
            // The database lookup runs on Shown rather than in the constructor, so the dialog is
            // already open and can act as owner of any prompt.
            Shown += new EventHandler(FormResetPasswordFE_Shown);
        }

        private void FormResetPasswordFE_Shown(object sender, EventArgs e) {
            try {
                // When ProcuraBDFE returns false or throws, the form closes before labelBD is
                // filled and the reset button is never reached.
                if (!feUtil.ProcuraBDFE(this)) {
                    Close();
                    return;
                }
            } catch (Exception ex) {
                ExceptionHandler.Mostrar(ex);
                Close();
                return;
            }
            labelBD.Text = "Base de dados do FE: " + feUtil.NomeDaBD;
        }

        private void buttonReset_Click(object sender, EventArgs e) {
            // Nothing is changed unless the user answers Yes.
            if (MessageBox.Show(string.Format("Fazer o reset do utilizador do FE em {0}?", feUtil.NomeDaBD), Text,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            try {
                // The FE database name is put into the SQL text as {0}. The statement runs against
                // the main server and database from Program.InstInfo, not against a connection to
                // the FE database.
                int n = Queries.UpdateGenerico(string.Format(Properties.Resources.SQLUpdatePassFE, feUtil.NomeDaBD));
                MessageBox.Show(string.Format("Registos alterados: {0}", n), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                // The form closes only after a successful update; after an error it stays open so
                // the reset can be tried again.
                Close();
            } catch (Exception ex) {
                ExceptionHandler.Mostrar(ex);
            }
        }
    }
}
