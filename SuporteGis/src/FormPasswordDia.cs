/*
 * Shows the Criptador password of the day for the calendar's date, filled on load for the initial
 * selection and again on each date change.
 */
using System;
using System.Windows.Forms;

namespace SuporteGis {
    public partial class FormPasswordDia : Form {
        public FormPasswordDia() {
            InitializeComponent();
        }

        private void monthCalendar_DateChanged(object sender, DateRangeEventArgs e) {
            textBoxPwd.Text = NorviTro.Criptador.PasswordDoDia(e.Start);
        }

        private void FormPasswordDia_Load(object sender, EventArgs e) {
            textBoxPwd.Text = NorviTro.Criptador.PasswordDoDia(monthCalendar.SelectionStart);
        }
    }
}
