using System;
using System.Text;
using System.Security.Cryptography;

namespace NorviTro
{
    /// <summary>
    /// Encrypts and decrypts strings with TripleDES in ECB mode with PKCS7 padding and UTF-8 text.
    /// Text encrypted here can only be decrypted with the same key string.
    /// </summary>
    public class Criptador
    {
        private CipherMode cipherMode;
        private PaddingMode paddingMode;
        private Encoding encodingDasStrings;
        private byte[] keyArray;

        public Criptador(string chave)
        {
            // An empty key is rejected as well, with the same exception type as a null key.
            if (chave == null || chave == "")
                throw new ArgumentNullException("chave");
            cipherMode = CipherMode.ECB;
            paddingMode = PaddingMode.PKCS7;
            encodingDasStrings = Encoding.UTF8;
            // MD5 gives 16 bytes, a length TripleDES accepts as a key.
            keyArray = CalculaHash(chave);
        }

        /// <summary>
        /// Encripta algo do tipo string
        /// </summary>
        /// <param name="origem">Algo para encriptar</param>
        /// <returns>Algo Encriptado</returns>
        public string Encriptar(string origem)
        {
            // A null origem throws here. An empty string still encrypts to one full 8-byte padded
            // block.
            byte[] arrayOrigem = encodingDasStrings.GetBytes(origem);
            byte[] arrayDestino;

            //set the secret key for the tripleDES algorithm
            using (TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider())
            {
                tdes.Key = keyArray;

                //mode of operation. there are other 4 modes \
                //We choose ECB (Electronic code Book)
                tdes.Mode = cipherMode;

                //padding mode(if any extra byte added)
                tdes.Padding = paddingMode;

                ICryptoTransform cTransform = tdes.CreateEncryptor();

                //transform the specified region of bytes array to resultArray
                arrayDestino = cTransform.TransformFinalBlock(arrayOrigem, 0, arrayOrigem.Length);
                tdes.Clear();
            }

            //Return the encrypted data into unreadable string format
            return Convert.ToBase64String(arrayDestino);
        }

        /// <summary>
        /// Encripta algo do tipo string
        /// </summary>
        /// <param name="origem">Algo para encriptar</param>
        /// <returns>Algo Encriptado</returns>
        public static string EncriptarSemChave(string origem)
        {
            Criptador encriptador = new Criptador("PLACEHOLDER_CHAVE");
            return encriptador.Encriptar(origem);
        }

        /// <summary>
        /// Desencripta algo do tipo string que foi anteriormente criptado com a mesma chave e com este algoritmo
        /// </summary>
        /// <param name="origem">Algo para desencriptar</param>
        /// <returns>Descriptado</returns>
        public string Desencriptar(string origem)
        {
            //get Byte array from the encrypted string

            byte[] arrayOrigem = Convert.FromBase64String(origem);
            byte[] arrayDestino;

            using (TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider())
            {
                tdes.Key = keyArray;
                tdes.Mode = cipherMode;
                tdes.Padding = paddingMode;

                ICryptoTransform cTransform = tdes.CreateDecryptor();
                // Input that is not valid Base64 has already thrown FormatException. A wrong key
                // usually fails here on the padding check.
                arrayDestino = cTransform.TransformFinalBlock(arrayOrigem, 0, arrayOrigem.Length);
            }

            return encodingDasStrings.GetString(arrayDestino);
        }

        /// <summary>
        /// Cria um Hash MD5 a partir de uma string
        /// </summary>
        private static byte[] CalculaHash(string chave)
        {
            byte[] arrayChave;
            using (MD5 hashmd5 = new MD5CryptoServiceProvider())
            {
                arrayChave = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(chave));
                hashmd5.Clear();
            }
            return arrayChave;
        }

        /// <summary>
        /// Calcula a password do dia a partir da data de hoje
        /// </summary>
        public static String PasswordDoDia()
        {
            return PasswordDoDia(DateTime.Now);
        }

        /// <summary>
        /// Calcula a password do dia a partir de uma data
        /// </summary>
        public static String PasswordDoDia(DateTime data)
        {
            // Six date digits encrypt to one 8-byte block, which is 12 Base64 characters ending in
            // one '='. That leaves 11 once '=' is removed. Upper-casing and replacing '/' and '+'
            // leaves only letters and digits.
            String pass = EncriptarSemChave(data.ToString("MMddyy")).ToUpper().Replace('/', 'J').Replace('+', 'F').Replace("=", "");
            // For 11 characters the start is (11 - 8) / 2 = 1, which keeps the middle 8.
            if (pass.Length > 8)
                pass = pass.Substring((pass.Length - 8) / 2, 8);
            return pass;
        }
    }
}
