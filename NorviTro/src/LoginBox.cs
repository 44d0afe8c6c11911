using System.Drawing;
using System.Windows.Forms;

namespace NorviTro
{
    /// <summary>
    /// Asks for the user name.
    /// </summary>
    public static class LoginBox
    {
        /// <summary>
        /// Returns the name typed, or "" when the box is cancelled.
        /// </summary>
        public static string Show(string titulo)
        {
            // The text box is read before the using block ends, so its text is still there after
            // ShowDialog returns and before the form is disposed.
            using (Form form = new Form())
            {
                Label label = new Label();
                label.Text = "Utilizador:";
                label.Location = new Point(12, 15);
                label.AutoSize = true;
                TextBox textBoxUtilizador = new TextBox();
                textBoxUtilizador.Location = new Point(90, 12);
                textBoxUtilizador.Width = 180;
                Button buttonOK = new Button();
                buttonOK.Text = "OK";
                buttonOK.DialogResult = DialogResult.OK;
                buttonOK.Location = new Point(114, 45);
                Button buttonCancelar = new Button();
                buttonCancelar.Text = "Cancelar";
                buttonCancelar.DialogResult = DialogResult.Cancel;
                buttonCancelar.Location = new Point(195, 45);

                form.Text = titulo;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MaximizeBox = form.MinimizeBox = false;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.ClientSize = new Size(285, 80);
                form.Controls.AddRange(new Control[] { label, textBoxUtilizador, buttonOK, buttonCancelar });
                // Enter presses OK and Escape presses Cancelar. Each button has a DialogResult, so
                // either one closes the modal loop without a Click handler.
                form.AcceptButton = buttonOK;
                form.CancelButton = buttonCancelar;

                // Closing with the title bar also returns Cancel. Callers get "" both for a cancel
                // and for a blank entry and cannot tell them apart.
                if (form.ShowDialog() != DialogResult.OK)
                    return "";
                // Trim makes an entry of only spaces come back as "".
                return textBoxUtilizador.Text.Trim();
            }
        }
    }
}
