using System;

namespace NorviTro
{
    /// <summary>
    /// Base for the errors that the application raises on purpose. A subclass may keep a second,
    /// more detailed message in mensagemControladaSecundaria.
    /// </summary>
    public class MIROVANMediadoresException : Exception
    {
        protected string mensagemControladaSecundaria;

        public MIROVANMediadoresException(string message)
            : base(message)
        {
            mensagemControladaSecundaria = "";
        }
    }
}
