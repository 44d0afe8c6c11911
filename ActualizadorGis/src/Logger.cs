/*
 * Writes log lines to a file and, when a progress form is attached, echoes them there. The
 * constructor expands macros in the file name and falls back to the temp folder if the preferred
 * location cannot be opened for writing; each Log call appends to that file, opening and closing
 * it per call.
 */
using System;
using System.IO;
using System.Text;
using NorviTro;

namespace ActualizadorGis
{
	public class Logger
	{
		private MostraProgressoForm formProgresso;
		public MostraProgressoForm FormProgresso { get { return formProgresso; } set { formProgresso = value; } }

		private string outputFileName;

		public Logger(string preferedPath, string nomeFicheiro)
		{
			nomeFicheiro = ReplaceMacros(nomeFicheiro);

			try
			{
				outputFileName = Path.Combine(preferedPath, nomeFicheiro);

				// viável?
				using (File.Open(outputFileName, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite))
				{
				}
			}
			catch (Exception)
			{
				outputFileName = Path.Combine(Path.GetTempPath(), nomeFicheiro);
			}
		}

		public void Header(string name)
		{
			var s = String.Format(@"{0}: data/hora={1} computador={2} utilizador={3}", name, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), System.Environment.MachineName, System.Environment.UserName);
			var sb = new StringBuilder();
			sb.AppendLine();
			sb.AppendLine(new string('=', s.Length));
			sb.AppendLine(s);
			sb.Append(new string('=', s.Length));
			Log(sb.ToString());
		}

		public void Log(string mensagem, params object[] args)
		{
			if (formProgresso != null)
				formProgresso.AppendMensagem(String.Format(mensagem, args));
			// The form gets the text without a line break, the file with one.
			mensagem += Environment.NewLine;
			File.AppendAllText(outputFileName, String.Format(mensagem, args));
		}

		internal static string ReplaceMacros(string entrada)
		{
			var saida = entrada;
			// Each macro reads the clock on its own; e.g. upd_%COMPUTADOR%.log on machine PC01
			// becomes upd_PC01.log.
			saida = saida.Replace("%ANOMES%", DateTime.Now.ToString("yyyyMM"));
			saida = saida.Replace("%DATA%", DateTime.Now.ToString("yyyyMMdd"));
			saida = saida.Replace("%HORA%", DateTime.Now.ToString("HHmmss"));
			saida = saida.Replace("%COMPUTADOR%", System.Environment.MachineName);
			saida = saida.Replace("%UTILIZADOR%", System.Environment.UserName);
			return saida;
		}
	}
}
