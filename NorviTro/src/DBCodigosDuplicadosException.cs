/*
 * Exception that passes its main message to the base class and keeps a secondary message in an
 * inherited field.
 */
namespace NorviTro
{
    public class DBCodigosDuplicadosException : MIROVANMediadoresException
    {
        public DBCodigosDuplicadosException(string message, string mensagemSecundaria)
            : base(message)
        {
            // mensagemControladaSecundaria comes from MIROVANMediadoresException.
            this.mensagemControladaSecundaria = mensagemSecundaria;
        }
    }
}
