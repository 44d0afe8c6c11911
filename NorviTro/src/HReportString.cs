namespace NorviTro
{
    /// <summary>
    /// Para converter números e datas em texto. Sem separadores de 1000, com 2 casas decimais.
    /// </summary>
    internal static class HReportString
    {
        /// <summary>
        /// Converte um valor em texto.
        /// </summary>
        /// <param name="value">Valor a converter</param>
        /// <returns>Representação em texto do valor</returns>
        public static string Convert(object value)
        {
            string result;

            // null gives "", so an empty cell, not the text "null".
            if (value == null)
            {
                result = "";
            }
            else
            {
                result = value.ToString();
                // Exact runtime type checks. float is turned into decimal first, so the decimal
                // branch below formats it; reversing these two checks would leave float to
                // ToString.
                if (value.GetType() == System.Type.GetType("System.Single"))
                {
                    // Only float is converted. double is not caught by any branch and keeps its
                    // ToString result.
                    value = System.Convert.ToDecimal(value);    // 1.1f em float converte para 1.0999999523162842; em decimais para 1.1
                }
                if (value.GetType() == System.Type.GetType("System.Decimal"))
                {
                    // Uses the current culture's "N" format. Example: 1.1f becomes decimal 1.1,
                    // shown as "1.10" where the culture uses two decimal digits.
                    result = ((decimal)value).ToString("N");
                }
                else if (value.GetType() == System.Type.GetType("System.DateTime"))
                {
                    // DateTime.MinValue stands for no date and is shown as empty. Other dates use
                    // the culture's short date pattern.
                    if ((System.DateTime)value == (System.DateTime.MinValue))
                    {
                        result = "";
                    }
                    else
                    {
                        result = ((System.DateTime)value).ToString("d");
                    }
                }
                else if (value.GetType() == System.Type.GetType("System.Boolean"))
                {
                    // Booleans are shown as "Sim" or "Não", never "True" or "False".
                    result = ((bool)value) ? "Sim" : "Não";
                }
            }
            return result;
        }

    }
}
