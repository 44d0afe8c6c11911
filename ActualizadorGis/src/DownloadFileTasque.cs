/*
 * Downloads one file as a task: Verificar mode only requests the URL through WebHelper.TestaUrl,
 * and any exception it throws becomes Falhou in TasqueBase.Executar, while the other mode saves
 * the download.
 */
namespace ActualizadorGis
{
	public class DownloadFileTasque : TasqueBase
	{
		public bool ForcaDescricaoFixa { get; set; }

		private string _url;
		private string _pathDestino;

		public string Url
		{
			get
			{
				return (_url);
			}
			set
			{
				_url = value;
			}
		}

		public string PathDestino
		{
			get
			{
				return (_pathDestino);
			}
			set
			{
				_pathDestino = value;
			}
		}

		public DownloadFileTasque()
		{
			ForcaDescricaoFixa = false;
			_url = "<url completo do ficheiro a descarregar>";
			_pathDestino = "<pasta onde deve ser guardado o ficheiro>";
		}

		public DownloadFileTasque(string url, string pathDestino)
		{
			_url = url;
			_pathDestino = pathDestino;
		}

		public override string ToString()
		{
			// With ForcaDescricaoFixa set the task shows the inherited DescricaoFixa text instead
			// of the URL.
			if (!ForcaDescricaoFixa)
				return string.Format("Descarregar ficheiro {0}.", _url);
			else
				return DescricaoFixa;
		}

		protected override void DefinirParametrosAntesDeExecutar(ITasqueExecutionInfo executionInfo, TasqueExecutionModeEnum executionMode)
		{
		}
		protected override TasqueResultEnum ExecutarTasque(ITasqueExecutionInfo executionInfo, TasqueExecutionModeEnum executionMode, out string log)
		{
			log = "";
			if (executionMode == TasqueExecutionModeEnum.Verificar)
			{
				WebHelper.TestaUrl(_url);
			}
			else
			{
				// PathDestino is passed unchanged as the file name WebClient writes to, so it must
				// name a file, not only a folder.
				WebHelper.DownloadFile(_url, _pathDestino);
			}
			return TasqueResultEnum.Sucesso;
		}
	}
}
