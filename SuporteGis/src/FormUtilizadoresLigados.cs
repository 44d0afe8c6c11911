using System;
using System.Data;
using System.Windows.Forms;
using ActualizadorGis;

namespace SuporteGis {
    /// <summary>
    /// The users connected to each portfolio, as the GIS COM component (GWAUX.Param) lists them,
    /// in one grid. A portfolio that fails shows its error.
    /// </summary>
    public class FormUtilizadoresLigados : Form {
        private InstalacaoInfo instInfo;
        private DataGridView dataGridViewUtilizadores;

        public FormUtilizadoresLigados(InstalacaoInfo instInfo) {
            this.instInfo = instInfo;

            dataGridViewUtilizadores = new DataGridView();
            dataGridViewUtilizadores.Dock = DockStyle.Fill;
            dataGridViewUtilizadores.ReadOnly = true;
            dataGridViewUtilizadores.AllowUserToAddRows = false;
            dataGridViewUtilizadores.RowHeadersVisible = false;
            dataGridViewUtilizadores.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells;
            Controls.Add(dataGridViewUtilizadores);

            Text = "Utilizadores ligados";
            StartPosition = FormStartPosition.CenterParent;
            Width = 600;
            Height = 400;
            Load += new EventHandler(FormUtilizadoresLigados_Load);
        }

        /// <summary>
        /// Every portfolio in instInfo.Carteiras gets its own COM call, and a failure in one does
        /// not stop the others.
        /// </summary>
        private void FormUtilizadoresLigados_Load(object sender, EventArgs e) {
            DataTable dt = new DataTable();
            dt.Columns.Add("Carteira");
            dt.Columns.Add("Utilizador");
            // Entrada is typed as DateTime, so an error row has to pass DBNull.Value here instead
            // of an empty string.
            dt.Columns.Add("Entrada", typeof(DateTime));
            dt.Columns.Add("Erro");

            foreach (DataRow drCarteira in instInfo.Carteiras.Rows) {
                try {
                    GISParamByLateBinding gis = new GISParamByLateBinding(instInfo.UtilizadorCOM, Convert.ToInt32(drCarteira["carteira"]));
                    // A portfolio with no connected users adds no rows, so it does not appear in
                    // the grid at all.
                    foreach (GISParamByLateBinding.UtilizadorLigado utilizador in gis.UtilizadoresLigados)
                        dt.Rows.Add(drCarteira["nome"], utilizador.Nome, utilizador.DataEntrada, "");
                } catch (Exception ex) {
                    // A failed portfolio shows up as a single row with an empty user, no date and
                    // the exception message.
                    dt.Rows.Add(drCarteira["nome"], "", DBNull.Value, ex.Message);
                }
            }
            dataGridViewUtilizadores.DataSource = dt;
        }
    }
}
