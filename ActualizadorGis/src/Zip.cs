/*
 * Extracts zip archives with SharpZipLib and tests whether an archive holds a file name matching a
 * pattern. ExtrairPara opens the archive and hands it to _Extrai, which rebuilds each file entry's
 * folder under the target, checks the resolved path stays inside it, writes the file and
 * optionally an .sfv line, and returns the written paths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using ICSharpCode.SharpZipLib.Zip;

namespace ActualizadorGis
{
	public class Zip
	{
		public static List<string> ExtrairPara(string nomeFicheiro, string pasta, bool dropChecksumfile)
		{
			List<string> ficheirosExtraidos;
			using (var zipFile = new ZipFile(nomeFicheiro))
				ficheirosExtraidos = _Extrai(zipFile, pasta, "", dropChecksumfile);
			return ficheirosExtraidos;
		}

		private static List<string> _Extrai(ZipFile zipFile, string sDirectorioDestino, string sSufixo, bool dropChecksumfile)
		{
			var ficheirosExtraidos = new List<string>();
			for (int i = 0; i < zipFile.Count; i++)
			{
				if (zipFile[i].IsFile)
				{
					var novoDirectorioDestino = sDirectorioDestino;
					if (Path.GetDirectoryName(zipFile[i].Name) != "")
						novoDirectorioDestino = Path.Combine(novoDirectorioDestino, Path.GetDirectoryName(zipFile[i].Name));
					// The suffix goes before the extension: entry docs/a.txt with suffix _1
					// becomes docs\a_1.txt; ExtrairPara passes an empty suffix.
					var nomeficheiro = Path.GetFileNameWithoutExtension(zipFile[i].Name) + sSufixo + Path.GetExtension(zipFile[i].Name);
					var nomeficheirodestino = Path.Combine(novoDirectorioDestino, nomeficheiro);
					// Runs before any folder or file is made for this entry, so an entry such as
					// ..\x.txt throws without writing; entries already extracted stay on disk.
					_VerificaDentroDe(sDirectorioDestino, nomeficheirodestino, zipFile[i].Name);
					Directory.CreateDirectory(novoDirectorioDestino);
					using (var inStream = zipFile.GetInputStream(i))
						using (var outStream = File.Create(nomeficheirodestino))
							Copy(inStream, outStream);
					if (dropChecksumfile)
					{
						nomeficheirodestino += ".sfv";
						using (var outStream = File.CreateText(nomeficheirodestino))
							outStream.WriteLine("{0} {1:x}", Path.GetFileNameWithoutExtension(zipFile[i].Name) + sSufixo + Path.GetExtension(zipFile[i].Name), zipFile[i].Crc);
					}
					// With the checksum option the path added is the .sfv file's, because it was
					// reassigned above.
					ficheirosExtraidos.Add(nomeficheirodestino);
				}
			}
			return ficheirosExtraidos;
		}

		private static void _VerificaDentroDe(string pastaBase, string caminho, string nomeEntrada)
		{
			var baseCompleta = Path.GetFullPath(string.IsNullOrEmpty(pastaBase) ? "." : pastaBase);
			if (!baseCompleta.EndsWith(Path.DirectorySeparatorChar.ToString()))
				baseCompleta += Path.DirectorySeparatorChar;
			var caminhoCompleto = Path.GetFullPath(caminho);
			if (!caminhoCompleto.StartsWith(baseCompleta, StringComparison.OrdinalIgnoreCase))
				throw new IOException(string.Format("A entrada {0} fica fora da pasta {1}.", nomeEntrada, pastaBase));
		}

		private static void Copy(Stream inStream, Stream outStream)
		{
			const int sBuffer = 4096;
			var data = new byte[sBuffer];
			int size;
			while ((size = inStream.Read(data, 0, sBuffer)) > 0)
				outStream.Write(data, 0, size);
		}

		public static bool ContainsFilename(string nomeFicheiroZip, string nomeFicheiro)
		{
			// The name is a regular expression matched anywhere in the entry's file name without
			// its folder, so a.dll also matches xa1dll.bak.
			var reFicheiro = new Regex(nomeFicheiro, RegexOptions.IgnoreCase | RegexOptions.Singleline);
			using (var zipFile = new ZipFile(nomeFicheiroZip))
			{
				foreach (ZipEntry entry in zipFile)
				{
					if (!entry.IsDirectory && entry.IsFile)
					{
						var fileName = Path.GetFileName(entry.Name);
						if (reFicheiro.IsMatch(fileName))
							return true;
					}
				}
			}
			return false;
		}
	}
}
