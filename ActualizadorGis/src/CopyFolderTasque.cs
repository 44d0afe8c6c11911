/*
 * Copies a folder tree as a task. In Verificar mode it fails if the source folder is missing and
 * creates the destination folder when absent; otherwise copyTudo walks the tree, copying every
 * file with overwrite and adding one line per file to the log that TasqueBase records.
 */
using System;
using System.IO;

namespace ActualizadorGis
{
	public class CopyFolderTasque : TasqueBase
	{
		public string Origem
		{
			get
			{
				return _origem;
			}
			set
			{
				_origem = value;
			}
		}

		public string Destino
		{
			get
			{
				return _destino;
			}
			set
			{
				_destino = value;
			}
		}

		private string _origem = "";
		private string _destino = "";

		public CopyFolderTasque()
		{
			_origem = "<pasta origem>";
			_destino = "<pasta destino>";
		}

		public CopyFolderTasque(string origem, string destino)
		{
			_origem = origem;
			_destino = destino;
		}

		public override string ToString()
		{
			return string.Format("Copiar o conteúdo de {0} para {1}", _origem, _destino);
		}

		protected override void DefinirParametrosAntesDeExecutar(ITasqueExecutionInfo executionInfo, TasqueExecutionModeEnum executionMode)
		{
		}
		protected override TasqueResultEnum ExecutarTasque(ITasqueExecutionInfo executionInfo, TasqueExecutionModeEnum executionMode, out string log)
		{
			log = "";
			if (executionMode == TasqueExecutionModeEnum.Verificar)
			{
				if (!Directory.Exists(_origem))
				{
					log = "Pasta origem não existe";
					return TasqueResultEnum.Falhou;
				}

				if (!Directory.Exists(_destino))
					Directory.CreateDirectory(_destino);
			}
			else
			{
				copyTudo(_origem, _destino, ref log);
			}
			return TasqueResultEnum.Sucesso;
		}

		private void copyTudo(string from, string to, ref string log)
		{
			if (!Directory.Exists(to))
				Directory.CreateDirectory(to);

			foreach (var directory in Directory.GetDirectories(from))
				if (directory.ToUpper() != to.ToUpper())
					copyTudo(directory, Path.Combine(to, Path.GetFileName(directory)), ref log);

			foreach (var file in Directory.GetFiles(from))
			{
				log += String.Format("{0} para {1}{2}", file, to, Environment.NewLine);
				FileHelper.Copy(file, Path.Combine(to, Path.GetFileName(file)));
			}
		}
	}
}
