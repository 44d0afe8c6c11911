/*
 * Finds the FE database on the installation's main server by listing the databases whose names end
 * in _FE. When more than one matches, the user picks one, and the chosen name is kept in NomeDaBD.
 * Any failure shows an error box and returns false.
 */
using System;
using System.Data;
using System.Windows.Forms;
using NorviTro;
using ActualizadorGis;


namespace SuporteGis {
    class FEUtil {
        private string nomeDaBD;
        public string NomeDaBD {
            get { return nomeDaBD; }
        }

        public FEUtil() {
            nomeDaBD = "";
        }

        public bool ProcuraBDFE(Form owner) {
            nomeDaBD = "";

            DataTable dt = null;
            // The underscore is a LIKE wildcard, so it is escaped with a backslash: GIS_FE
            // matches, but GISXFE does not.
            string sql1 = "SELECT name FROM master..sysdatabases WHERE name LIKE '%\\_FE' ESCAPE '\\'";
            using (MostraProgressoForm f = new MostraProgressoForm(owner)) {
                f.AppendMensagem("A obter lista de bases de dados.");
                dt = Queries.ExecutarGenerico(sql1);
            }


            if (dt == null || dt.Rows.Count == 0) {
                MessageBox.Show("Não foi possível obter a lista de base de dados do FE.",
                    Properties.Resources.TituloAplicacao, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }


            DataRow dr = dt.Rows[0];
            // A single match is taken without asking, while a picker that returns no row falls
            // into the error below.
            if (dt.Rows.Count > 1) {
                dr = null;
                using (FormDataTablePicker frm = new FormDataTablePicker(dt, "name")) {
                    frm.ShowDialog();
                    dr = frm.DataRowEscolha;
                }
            }

            if (dr == null) {
                MessageBox.Show("Não foi escolhida a BD do FE, não é possível continuar.",
                    Properties.Resources.TituloAplicacao, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;                
            }

            nomeDaBD = dr["name"].ToString();
            return true;
        }
    }
}
