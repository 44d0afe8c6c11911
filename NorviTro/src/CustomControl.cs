using System.Windows.Forms;
using System.Data.SqlClient;

namespace NorviTro
{
    /// <summary>
    /// Formato do campo calendarioDos CustomControl's
    /// </summary>
    public enum FormatoDateCustomControl
    {
        /// <summary>
        /// dd/mm/aaaa hh:mm
        /// </summary>
        Completa,

        /// <summary>
        /// dd/mm
        /// </summary>
        MesDia
    }

    /// <summary>
    /// Formatos para o campo do TextBox dentro do CustomControl DecimalTextBox
    /// </summary>
    public enum FormatoDecimalTextBox
    {

        /// <summary>
        /// Valores monetários
        /// </summary>
        Currency,

        /// <summary>
        /// Valores decimais
        /// </summary>
        Number,

        /// <summary>
        /// Percentagens
        /// </summary>
        Percent,

        /// <summary>
        /// N/D (Não definido, tipo patch)
        /// </summary>
        Nenhum
    }
}
