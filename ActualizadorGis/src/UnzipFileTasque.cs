/*
 * Extracts a zip archive as a task and can publish the extracted paths in a property of the
 * execution info. Verificar mode checks that the archive, the target folder and, when enabled, the
 * property exist; the other mode extracts through Zip.ExtrairPara and appends the returned paths
 * to the List<String> held in that property before storing it back.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ActualizadorGis
{
	public class UnzipFileTasque : TasqueBase
	{
		private string _ficheiro;
		private string _pastaDestino;
		private string _propertyListaFicheiros;
		private bool _dropChecksumFile;

		public string Ficheiro
		{
			get
			{
				return (_ficheiro);
			}
			set
			{
				_ficheiro = value;
			}
		}

		public string PastaDestino
		{
			get
			{
				return (_pastaDestino);
			}
			set
			{
				_pastaDestino = value;
			}
		}
		public string PropertyListaFicheiros
		{
			get
			{
				return (_propertyListaFicheiros);
			}
			set
			{
				_propertyListaFicheiros = value;
			}
		}
		
		public bool DropChecksumFile
		{
			get
			{
				return (_dropChecksumFile);
			}
			set
			{
				_dropChecksumFile = value;
			}
		}
		/// <summary>
		/// Used by the shorter constructors as the property name, so tasks built with them publish
		/// no file list unless PropertyListaFicheiros is set later.
		/// </summary>
		private const string DEFAULT_PROPERTYLISTAFICHEIROS = "<nome da propriedade onde guardar a lista de ficheiros extraídos>";

		/// <summary>
		/// Every constructor chains to the four-argument one, and DropChecksumFile defaults to
		/// false.
		/// </summary>
		public UnzipFileTasque()
			: this("<path do ficheiro a descomprimir>", "<pasta onde devem ser guardados os ficheiros>", DEFAULT_PROPERTYLISTAFICHEIROS, false)
		{
		}

		public UnzipFileTasque(string ficheiro, string pastaDestino)
			: this(ficheiro, pastaDestino, DEFAULT_PROPERTYLISTAFICHEIROS, false)
		{
		}

		public UnzipFileTasque(string ficheiro, string pastaDestino, string propertyListaFicheiros)
			: this(ficheiro, pastaDestino, propertyListaFicheiros, false)
		{
		}

		public UnzipFileTasque(string ficheiro, string pastaDestino, bool dropChecksumFile)
			: this(ficheiro, pastaDestino, DEFAULT_PROPERTYLISTAFICHEIROS, dropChecksumFile)
		{
		}

		public UnzipFileTasque(string ficheiro, string pastaDestino, string propertyListaFicheiros, bool dropChecksumFile)
		{
			_ficheiro = ficheiro;
			_pastaDestino = pastaDestino;
			_propertyListaFicheiros = propertyListaFicheiros;
			_dropChecksumFile = dropChecksumFile;
		}

		public override string ToString()
		{
			return string.Format("Extracção do ficheiro {0}.", _ficheiro);
		}

		protected override void DefinirParametrosAntesDeExecutar(ITasqueExecutionInfo executionInfo, TasqueExecutionModeEnum executionMode)
		{
		}
		protected override TasqueResultEnum ExecutarTasque(ITasqueExecutionInfo executionInfo, TasqueExecutionModeEnum executionMode, out string log)
		{
			log = "";
			if (executionMode == TasqueExecutionModeEnum.Verificar)
			{
				if (!File.Exists(_ficheiro))
				{
					log = string.Format("O ficheiro {0} não existe.", _ficheiro);
					return TasqueResultEnum.Falhou;
				}
				// The extracting branch does not check the folder, since Zip.ExtrairPara creates
				// the folders it writes to.
				if (!Directory.Exists(_pastaDestino))
				{
					log = string.Format("A pasta {0} não existe.", _pastaDestino);
					return TasqueResultEnum.Falhou;
				}
				// An empty property name, or the placeholder that Executar passes over, turns off
				// publishing the file list.
				if (_propertyListaFicheiros.Length > 0 && !_propertyListaFicheiros.Equals(DEFAULT_PROPERTYLISTAFICHEIROS))
				{
					if (!executionInfo.IsProperty(_propertyListaFicheiros))
					{
						log = string.Format("Propriedade inválida {0}.", _propertyListaFicheiros);
						return TasqueResultEnum.Falhou;
					}
				}
			}
			else
			{
				// The returned paths are full target paths under PastaDestino; with
				// DropChecksumFile set each one is the .sfv file written next to the extracted
				// file.
				var ficheirosExtraidos = Zip.ExtrairPara(_ficheiro, _pastaDestino, _dropChecksumFile);
				if (_propertyListaFicheiros.Length > 0 && !_propertyListaFicheiros.Equals(DEFAULT_PROPERTYLISTAFICHEIROS))
				{
					// The property must already hold a List<String>; any other value makes the
					// cast throw, which Executar reports as Falhou. New paths are appended after
					// whatever the list already holds.
					var propertyListaFicheirosValue = (List<String>)executionInfo.GetPropertyValue(_propertyListaFicheiros);
					propertyListaFicheirosValue.AddRange(ficheirosExtraidos);
					executionInfo.PutPropertyValue(_propertyListaFicheiros, propertyListaFicheirosValue);
				}
			}
			return TasqueResultEnum.Sucesso;
		}
	}
}
