using System;
using System.Drawing;
using System.Windows.Forms;

namespace NorviTro
{
    /// <summary>
    /// Small window that lists progress messages while a long operation runs. It is shown over its
    /// owner as soon as it is created and repaints at once on each message; disposing it closes it.
    /// </summary>
    public class MostraProgressoForm : Form
    {
        private ListBox listaMensagens;

        public MostraProgressoForm(Form owner)
        {
            listaMensagens = new ListBox();
            listaMensagens.Dock = DockStyle.Fill;
            listaMensagens.IntegralHeight = false;
            Controls.Add(listaMensagens);

            Text = owner != null ? owner.Text : "";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ControlBox = false;
            ShowInTaskbar = false;
            Size = new Size(420, 140);
            StartPosition = FormStartPosition.Manual;
            if (owner != null)
                Location = new Point(owner.Left + (owner.Width - Width) / 2, owner.Top + (owner.Height - Height) / 2);
            else
                Location = new Point((Screen.PrimaryScreen.WorkingArea.Width - Width) / 2, (Screen.PrimaryScreen.WorkingArea.Height - Height) / 2);

            Show(owner);
            Refresh();
        }

        public void AppendMensagem(string mensagem)
        {
            listaMensagens.Items.Add(mensagem);
            listaMensagens.TopIndex = listaMensagens.Items.Count - 1;
            Refresh();
        }
    }
}
