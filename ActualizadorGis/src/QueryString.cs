/*
 * Packs a user name and an InstalacaoInfo into a query string that also carries a session stamp,
 * and unpacks it again. The stamp expires five minutes after Build runs. Build and TryParse must
 * share the same key and parameter names for a round trip to succeed.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using NorviTro;

namespace ActualizadorGis
{
    public class QueryString
    {
        private static string key = "KEY_HERE";
        public static string Build(string utilizador, InstalacaoInfo instInfo)
        {
			Criptador crp = new Criptador(key);
            string utilizadorURLEncoded = HttpUtility.UrlEncode(crp.Encriptar(utilizador));
            string instInfoURLEncoded=HttpUtility.UrlEncode(instInfo.SaveToString());
            // The expiry is local time plus five minutes, written in the sortable "s" pattern so
            // that DateTime.TryParse in TryParse can read it back.
            string sessaoURLEncoded = HttpUtility.UrlEncode( crp.Encriptar(DateTime.Now.AddMinutes(5).ToString("s")));
            return string.Format("?username={0}&info={1}&sessao={2}", 
                utilizadorURLEncoded,
                instInfoURLEncoded, 
                sessaoURLEncoded);
        }

        public static bool TryParse(string query, out string utilizador, out InstalacaoInfo instInfo)
        {
            // The outputs are assigned before the try block, so a false result still leaves an
            // empty name and a fresh InstalacaoInfo rather than unset values.
            utilizador = "";
            instInfo=new InstalacaoInfo();
            try
            {
				Criptador crp = new Criptador(key);
                NameValueCollection qs = new NameValueCollection();
                qs = HttpUtility.ParseQueryString(query);
                string utilizadorURLEncoded = qs["username"];
                string instInfoURLEncoded = qs["info"];
                string sessaoURLEncoded = qs["sessao"];

                // ParseQueryString has already URL-decoded the values. A missing parameter rejects
                // the whole query, and so does any exception thrown by decryption or loading.
                if (sessaoURLEncoded == null || utilizadorURLEncoded == null || instInfoURLEncoded == null) return false;
                
                DateTime sessao;
                if (!DateTime.TryParse(crp.Desencriptar(sessaoURLEncoded), out sessao)) return false;
                // A stamp earlier than now means the five-minute window has passed.
                if (sessao < DateTime.Now) return false;

                utilizador = crp.Desencriptar(utilizadorURLEncoded);
                instInfo.LoadFromString(instInfoURLEncoded);
            }
            catch (Exception)
            {
                return false;
            }
            return true;


        }
    }
}
