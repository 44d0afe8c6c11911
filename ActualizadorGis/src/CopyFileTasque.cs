/*
 * Copies one file as a task: ExecutarTasque first resolves the target path, then in Verificar mode
 * only checks that the copy could happen, and in the other mode performs it. With OverWrite set
 * the copy goes through FileHelper.Copy, which also replaces read-only targets; without it an
 * existing target makes File.Copy throw, which TasqueBase.Executar turns into Falhou.
 */
using System.IO;

namespace ActualizadorGis
{
	public class CopyFileTasque : TasqueBase
	{
		private string _origem;
		private string _destino;
		private bool _overWrite;

		public string Origem
		{
			get
			{
				return (_origem);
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
				return (_destino);
			}
			set
			{
				_destino = value;
			}
		}
		public bool OverWrite
		{
			get
			{
				return (_overWrite);
			}
			set
			{
				_overWrite = value;
			}
		}

		public CopyFileTasque()
		{
			_origem = "<ficheiro origem>";
			_destino = "<ficheiro ou pasta destino>";
			_overWrite = true;
		}

		public CopyFileTasque(string origem, string destino, bool overWrite)
		{
			_origem = origem;
			_destino = destino;
			_overWrite = overWrite;
		}

		public override string ToString()
		{
			return string.Format("Copiar {0} para {1}.", _origem, _destino);
		}

		protected override void DefinirParametrosAntesDeExecutar(ITasqueExecutionInfo executionInfo, TasqueExecutionModeEnum executionMode)
		{
		}
		private string ficheiroDestino;

		protected override TasqueResultEnum ExecutarTasque(ITasqueExecutionInfo executionInfo, TasqueExecutionModeEnum executionMode, out string log)
		{
			log = "";

			// An existing folder as Destino gets the source file name appended, e.g. Origem
			// C:\a\x.dll and Destino D:\bin give D:\bin\x.dll; anything else is taken as the full
			// target file path.
			if (Directory.Exists(_destino))
				ficheiroDestino = Path.Combine(_destino, Path.GetFileName(_origem));
			else
				ficheiroDestino = _destino;

			if (executionMode == TasqueExecutionModeEnum.Verificar)
			{
				if (!File.Exists(_origem))
				{
					log = string.Format("O ficheiro {0} não existe.", _origem);
					return TasqueResultEnum.Falhou;
				}
				if (!_overWrite && File.Exists(ficheiroDestino))
				{
					log = string.Format("O ficheiro {0} já existe no destino.", ficheiroDestino);
					return TasqueResultEnum.Falhou;
				}
			}
			else
			{
				if (_overWrite)
					FileHelper.Copy(_origem, ficheiroDestino);
				else
					File.Copy(_origem, ficheiroDestino);
			}
			return TasqueResultEnum.Sucesso;
		}
	}
}
