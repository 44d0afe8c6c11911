// Example of NorviTro's DecimalTextBox: a currency box whose Valor shows in a label on ValorChanged.
using System;
using System.Drawing;
using System.Windows.Forms;
using NorviTro;

static class Program
{
    [STAThread]
    static void Main()
    {
        Application.EnableVisualStyles();
        Form form = new Form { Text = "DecimalTextBox", ClientSize = new Size(260, 80) };
        DecimalTextBox caixa = new DecimalTextBox { Formato = FormatoDecimalTextBox.Currency, Location = new Point(12, 12), Width = 230 };
        Label valor = new Label { Location = new Point(12, 45), AutoSize = true, Text = "Valor: 0" };
        caixa.ValorChanged += delegate { valor.Text = "Valor: " + caixa.Valor; };
        form.Controls.Add(caixa);
        form.Controls.Add(valor);
        Application.Run(form);
    }
}
