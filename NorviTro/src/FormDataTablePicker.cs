using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace NorviTro
{
    /// <summary>
    /// Modal list of one column's values of a table. DataRowEscolha is the chosen row, or null
    /// when the list is closed without a choice.
    /// </summary>
    public class FormDataTablePicker : Form
    {
        private DataTable tabela;
        private ListBox listBoxValores;
        private DataRow dataRowEscolha;

        public DataRow DataRowEscolha
        {
            get { return dataRowEscolha; }
        }

        public FormDataTablePicker(DataTable tabela, string coluna)
        {
            this.tabela = tabela;

            listBoxValores = new ListBox();
            listBoxValores.Dock = DockStyle.Fill;
            listBoxValores.IntegralHeight = false;
            foreach (DataRow dr in tabela.Rows)
                listBoxValores.Items.Add(dr[coluna].ToString());
            if (listBoxValores.Items.Count > 0)
                listBoxValores.SelectedIndex = 0;
            listBoxValores.DoubleClick += delegate { escolher(); };

            Button buttonOK = new Button();
            buttonOK.Text = "OK";
            buttonOK.Dock = DockStyle.Bottom;
            buttonOK.Click += delegate { escolher(); };
            Button buttonCancelar = new Button();
            buttonCancelar.DialogResult = DialogResult.Cancel;
            buttonCancelar.Size = new Size(0, 0);

            Controls.Add(listBoxValores);
            Controls.Add(buttonOK);
            Controls.Add(buttonCancelar);
            AcceptButton = buttonOK;
            CancelButton = buttonCancelar;
            Text = coluna;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            ClientSize = new Size(320, 240);
        }

        private void escolher()
        {
            if (listBoxValores.SelectedIndex < 0)
                return;
            dataRowEscolha = tabela.Rows[listBoxValores.SelectedIndex];
            DialogResult = DialogResult.OK;
        }
    }
}
