/*
 * Tests the ActualizadorGis task framework. TasqueBase tasks are grouped in TasqueListGenerica
 * lists and run in Verificar or Executar mode with a Propriedades bag shared between tasks. The
 * tests cover how lists combine child results, their event order and their HTML result report.
 * They then exercise the file copy, folder copy, download and unzip tasks on temporary folders
 * from Ajuda.PastaTemp, followed by the Zip, FileHelper and Logger helpers, parsing of a
 * connected-user line, and INI file reading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ActualizadorGis;
using ICSharpCode.SharpZipLib.Zip;
using NorviTro;
using Xunit;

namespace SuporteGis.Tests
{
    public class TasquesTests
    {
        /// <summary>A task whose outcome the test sets.</summary>
        class TarefaFixa : TasqueBase
        {
            /// <summary>
            /// Outcome fixed by the test. NaoExecutado is reused as the signal to throw instead of
            /// returning.
            /// </summary>
            private readonly TasqueResultEnum resultado;
            /// <summary>
            /// Counts calls to ExecutarTasque so tests can tell whether a list reached this task.
            /// </summary>
            public int Execucoes;
            public TarefaFixa(string descricao, TasqueResultEnum resultado) : base(descricao) { this.resultado = resultado; }
            protected override void DefinirParametrosAntesDeExecutar(ITasqueExecutionInfo i, TasqueExecutionModeEnum m) { }
            protected override TasqueResultEnum ExecutarTasque(ITasqueExecutionInfo i, TasqueExecutionModeEnum m, out string log)
            {
                Execucoes++;
                // On the throwing path log is never assigned, which C# allows because the method
                // does not return normally.
                if (resultado == TasqueResultEnum.NaoExecutado) throw new InvalidOperationException("rebentou");
                log = resultado == TasqueResultEnum.Falhou ? "correu mal" : "";
                return resultado;
            }
        }

        [Fact]
        public void ListaParaNoPrimeiroErroEmExecutarMasNaoEmVerificar()
        {
            TasqueListGenerica lista = new TasqueListGenerica("lista");
            TarefaFixa falha = new TarefaFixa("falha", TasqueResultEnum.Falhou), depois = new TarefaFixa("depois", TasqueResultEnum.Sucesso);
            lista.AddTasque(new TarefaFixa("ok", TasqueResultEnum.Sucesso));
            lista.AddTasque(falha);
            lista.AddTasque(depois);

            // In Verificar the list goes past the failure, so "depois" runs once and the list
            // reports ConcluiuComErros. In Executar it stops at the failure: the result is Falhou,
            // "depois" stays at one run, and its own result is NaoExecutado.
            Assert.Equal(TasqueResultEnum.ConcluiuComErros, lista.Executar(new Propriedades(), TasqueExecutionModeEnum.Verificar));
            Assert.Equal(1, depois.Execucoes);
            Assert.Equal(TasqueResultEnum.Falhou, lista.Executar(new Propriedades(), TasqueExecutionModeEnum.Executar));
            Assert.Equal(1, depois.Execucoes);
            Assert.Equal(TasqueResultEnum.NaoExecutado, depois.ExecutionResultInfo.Result);
        }

        [Fact]
        public void FalhaToleradaDaConcluiuComErrosOuFalhouConformeALista()
        {
            TasqueListGenerica generica = new TasqueListGenerica("g");
            generica.AddTasque(new TarefaFixa("ok", TasqueResultEnum.Sucesso));
            // The true argument marks the failure as tolerated, so the list reports
            // ConcluiuComErros instead of Falhou.
            generica.AddTasque(new TarefaFixa("falha", TasqueResultEnum.Falhou), true);
            Assert.Equal(TasqueResultEnum.ConcluiuComErros, generica.Executar(new Propriedades(), TasqueExecutionModeEnum.Executar));

            // This list type keeps going after a task throws. The exception becomes Falhou for the
            // list, yet the next task still runs once. An empty list reports NaoExecutado.
            TasqueListGenericaShowAllErrors todos = new TasqueListGenericaShowAllErrors("t");
            TarefaFixa ultima = new TarefaFixa("ultima", TasqueResultEnum.Sucesso);
            todos.AddTasque(new TarefaFixa("rebenta", TasqueResultEnum.NaoExecutado));
            todos.AddTasque(ultima);
            Assert.Equal(TasqueResultEnum.Falhou, todos.Executar(new Propriedades(), TasqueExecutionModeEnum.Executar));
            Assert.Equal(1, ultima.Execucoes);
            Assert.Equal(TasqueResultEnum.NaoExecutado, new TasqueListGenerica("vazia").Executar(new Propriedades(), TasqueExecutionModeEnum.Executar));
        }

        [Fact]
        public void EventosDasTarefasChegamALista()
        {
            TasqueListGenerica lista = new TasqueListGenerica("lista");
            TarefaFixa a = new TarefaFixa("a", TasqueResultEnum.Sucesso);
            lista.AddTasque(a);
            // This task was added with both flags false, and none of its events reach the list's
            // handlers below.
            lista.AddTasque(new TarefaFixa("desligada", TasqueResultEnum.Sucesso), false, false);
            List<string> vistos = new List<string>();
            lista.BeforeActionExecute += (s, e) => vistos.Add("antes " + e.Tasque.Descricao + " " + e.ExecutionMode);
            lista.AfterActionExecute += (s, e) => vistos.Add("depois " + e.Tasque.Descricao);

            lista.Executar(new Propriedades(), TasqueExecutionModeEnum.Verificar);

            // The list raises its own before event first and its after event last, wrapping each
            // child's pair. The child sits at Nivel 1, one level below the list.
            Assert.Equal(new[] { "antes lista Verificar", "antes a Verificar", "depois a", "depois lista" }, vistos);
            Assert.Equal(1, a.Nivel);
        }

        [Fact]
        public void RelatorioDoResultadoMostraCadaTarefa()
        {
            TasqueListGenerica lista = new TasqueListGenerica("Actualizar");
            lista.AddTasque(new TarefaFixa("Ler", TasqueResultEnum.Sucesso), true);
            lista.AddTasque(new TarefaFixa("Copiar", TasqueResultEnum.Falhou), true);
            // Both tasks are tolerated, so the list ends as ConcluiuComErros. In the report each
            // list or task opens a ul, and a failure shows as a text_error span with "Falhou: "
            // plus its log.
            lista.Executar(new Propriedades(), TasqueExecutionModeEnum.Executar);
            HReport report = new HReport("r", Encoding.UTF8);
            report.Body.AddChild(lista.HResultado());

            string html = report.GetHTML();

            Assert.Contains("<ul>Actualizar", html);
            Assert.Contains("<ul>Copiar", html);
            Assert.Contains("<span class=\"text_error\">Falhou: correu mal</span>", html);
            Assert.Contains("<span>Sucesso</span>", html);
            Assert.Contains("ConcluiuComErros", html);
        }

        [Fact]
        public void CopyFileVerificaEDepoisCopia()
        {
            string pasta = Ajuda.PastaTemp(), destino = Path.Combine(pasta, "destino");
            string origem = Path.Combine(pasta, "a.txt");
            Directory.CreateDirectory(destino);
            // Verificar fails while the source is missing. With the overwrite flag false it also
            // fails when the target file already exists. With it true, Executar replaces even a
            // read-only target.
            Assert.Equal(TasqueResultEnum.Falhou, new CopyFileTasque(origem, destino, true).Executar(new Propriedades(), TasqueExecutionModeEnum.Verificar));
            File.WriteAllText(origem, "um");
            File.WriteAllText(Path.Combine(destino, "a.txt"), "velho");
            Assert.Equal(TasqueResultEnum.Falhou, new CopyFileTasque(origem, destino, false).Executar(new Propriedades(), TasqueExecutionModeEnum.Verificar));
            new FileInfo(Path.Combine(destino, "a.txt")).IsReadOnly = true;

            Assert.Equal(TasqueResultEnum.Sucesso, new CopyFileTasque(origem, destino, true).Executar(new Propriedades(), TasqueExecutionModeEnum.Executar));
            Assert.Equal("um", File.ReadAllText(Path.Combine(destino, "a.txt")));
        }

        [Fact]
        public void CopyFolderCriaODestinoECopiaSubpastas()
        {
            string pasta = Ajuda.PastaTemp(), origem = Path.Combine(pasta, "o"), destino = Path.Combine(pasta, "d");
            Directory.CreateDirectory(Path.Combine(origem, "sub"));
            File.WriteAllText(Path.Combine(origem, "sub", "b.txt"), "b");
            CopyFolderTasque tarefa = new CopyFolderTasque(origem, destino);

            // Verificar already creates the missing destination folder. A missing source fails in
            // Verificar.
            Assert.Equal(TasqueResultEnum.Sucesso, tarefa.Executar(new Propriedades(), TasqueExecutionModeEnum.Verificar));
            Assert.True(Directory.Exists(destino));
            Assert.Equal(TasqueResultEnum.Sucesso, tarefa.Executar(new Propriedades(), TasqueExecutionModeEnum.Executar));
            Assert.Equal("b", File.ReadAllText(Path.Combine(destino, "sub", "b.txt")));
            Assert.Equal(TasqueResultEnum.Falhou, new CopyFolderTasque(Path.Combine(pasta, "nada"), destino).Executar(new Propriedades(), TasqueExecutionModeEnum.Verificar));
        }

        [Fact]
        public void DownloadTestaOEnderecoEDepoisDescarrega()
        {
            string pasta = Ajuda.PastaTemp(), origem = Path.Combine(pasta, "remoto.txt"), destino = Path.Combine(pasta, "local.txt");
            File.WriteAllText(origem, "conteudo");
            // A file URI lets the download run without a web server. Verificar probes the address
            // and fails for a file that does not exist.
            string url = new Uri(origem).AbsoluteUri;

            Assert.Equal(TasqueResultEnum.Falhou, new DownloadFileTasque(url + ".nada", destino).Executar(new Propriedades(), TasqueExecutionModeEnum.Verificar));
            Assert.Equal(TasqueResultEnum.Sucesso, new DownloadFileTasque(url, destino).Executar(new Propriedades(), TasqueExecutionModeEnum.Verificar));
            Assert.Equal(TasqueResultEnum.Sucesso, new DownloadFileTasque(url, destino).Executar(new Propriedades(), TasqueExecutionModeEnum.Executar));
            Assert.Equal("conteudo", File.ReadAllText(destino));
        }

        /// <summary>
        /// Writes one entry per name, each holding the ASCII text "dados de " plus the name. Names
        /// with '/' become subfolders on extraction.
        /// </summary>
        private static string CriarZip(string pasta, params string[] entradas)
        {
            string zip = Path.Combine(pasta, "pacote.zip");
            using (ZipOutputStream zs = new ZipOutputStream(File.Create(zip)))
                foreach (string nome in entradas)
                {
                    zs.PutNextEntry(new ZipEntry(nome));
                    byte[] dados = Encoding.ASCII.GetBytes("dados de " + nome);
                    zs.Write(dados, 0, dados.Length);
                }
            return zip;
        }

        [Fact]
        public void UnzipExtraiComChecksumEPublicaALista()
        {
            string pasta = Ajuda.PastaTemp(), destino = Path.Combine(pasta, "x");
            string zip = CriarZip(pasta, "bin/a.dll", "leia.txt");
            Propriedades props = new Propriedades();
            // The property name FICHEIROS with flag true: Verificar fails first because the
            // destination is missing, then because the property holds no list. It passes once an
            // empty List<string> is stored, while an unzip without a property passes at once.
            // Executar extracts each file with an .sfv file of "name hex-checksum" and appends
            // that .sfv path to the list.
            UnzipFileTasque tarefa = new UnzipFileTasque(zip, destino, "FICHEIROS", true);

            Assert.Equal(TasqueResultEnum.Falhou, tarefa.Executar(props, TasqueExecutionModeEnum.Verificar));
            Directory.CreateDirectory(destino);
            Assert.Equal(TasqueResultEnum.Falhou, tarefa.Executar(props, TasqueExecutionModeEnum.Verificar));
            Assert.Equal(TasqueResultEnum.Sucesso, new UnzipFileTasque(zip, destino).Executar(props, TasqueExecutionModeEnum.Verificar));
            props.PutPropertyValue("FICHEIROS", new List<string>());
            Assert.Equal(TasqueResultEnum.Sucesso, tarefa.Executar(props, TasqueExecutionModeEnum.Verificar));
            Assert.Equal(TasqueResultEnum.Sucesso, tarefa.Executar(props, TasqueExecutionModeEnum.Executar));

            string dll = Path.Combine(destino, "bin", "a.dll");
            Assert.Equal("dados de bin/a.dll", File.ReadAllText(dll));
            Assert.Matches(@"^a\.dll [0-9a-f]+\s*$", File.ReadAllText(dll + ".sfv"));
            Assert.Contains(dll + ".sfv", (List<string>)props.GetPropertyValue("FICHEIROS"));
            // The pattern is matched against the file name part only, ignoring case, so "A.DLL"
            // matches "bin/a.dll" and the folder name "bin" matches nothing.
            Assert.True(Zip.ContainsFilename(zip, @"^A\.DLL$"));
            Assert.False(Zip.ContainsFilename(zip, @"^bin$"));
        }

        [Fact]
        public void ZipRecusaEntradaForaDaPasta()
        {
            string pasta = Ajuda.PastaTemp(), destino = Path.Combine(pasta, "x");
            Directory.CreateDirectory(destino);
            // An entry named "../fora.txt" would land outside the destination, so ExtrairPara
            // throws IOException and nothing is written next to it.
            string zip = CriarZip(pasta, "../fora.txt");

            Assert.Throws<IOException>(() => Zip.ExtrairPara(zip, destino, false));
            Assert.False(File.Exists(Path.Combine(pasta, "fora.txt")));
        }

        [Fact]
        public void FileHelperLimparFolderApagaOConteudoMasNaoAPasta()
        {
            string pasta = Ajuda.PastaTemp();
            Directory.CreateDirectory(Path.Combine(pasta, "sub"));
            File.WriteAllText(Path.Combine(pasta, "sub", "so_leitura.txt"), "x");
            new FileInfo(Path.Combine(pasta, "sub", "so_leitura.txt")).IsReadOnly = true;

            // Removes subfolders and read-only files alike, but the folder itself remains.
            FileHelper.LimparFolder(pasta);

            Assert.True(Directory.Exists(pasta));
            Assert.Empty(Directory.GetFileSystemEntries(pasta));
        }

        [Fact]
        public void LoggerSubstituiMacrosEEcoaNaJanelaDeProgresso()
        {
            string pasta = Ajuda.PastaTemp();
            // %DATA% becomes yyyyMMdd and %UTILIZADOR% the user name. Log formats its arguments
            // like string.Format and appends a newline, also with a progress window attached.
            Logger logger = new Logger(pasta, "log_%DATA%_%UTILIZADOR%.txt");
            using (MostraProgressoForm janela = new MostraProgressoForm(null))
            {
                logger.FormProgresso = janela;
                logger.Log("copiados {0} ficheiros", 3);
            }
            string ficheiro = Path.Combine(pasta, string.Format("log_{0:yyyyMMdd}_{1}.txt", DateTime.Now, Environment.UserName));
            Assert.Equal("copiados 3 ficheiros" + Environment.NewLine, File.ReadAllText(ficheiro));

            // When the folder does not exist, the log goes to the temp path instead, with %ANOMES%
            // as yyyyMM.
            Logger semPasta = new Logger(Path.Combine(pasta, "nao", "existe"), "outro_%ANOMES%.log");
            semPasta.Log("x");
            Assert.True(File.Exists(Path.Combine(Path.GetTempPath(), string.Format("outro_{0:yyyyMM}.log", DateTime.Now))));
        }

        [Fact]
        public void UtilizadorLigadoLeNomeEDataDaLinha()
        {
            // The line is tab-separated: the third field is the name and the fourth an OLE
            // Automation date, where 45000.5 means noon of that day.
            GISParamByLateBinding.UtilizadorLigado u = new GISParamByLateBinding.UtilizadorLigado("12\tPOSTO1\tANA\t45000.5");
            Assert.Equal("ANA", u.Nome);
            Assert.Equal(DateTime.FromOADate(45000.5), u.DataEntrada);
        }
    }
}

namespace SuporteGis.Tests
{
    public class IniFileNameTests
    {
        [Fact]
        public void LeSeccoesChavesEValores()
        {
            string ini = Path.Combine(Ajuda.PastaTemp(), "gis.ini");
            // The file mixes a ';' comment, spaces around '=' and a quoted value. The asserts
            // expect quotes stripped, lookups ignoring case, an empty string for a missing key,
            // and sections and keys in file order.
            File.WriteAllText(ini, "; configuração\n[Geral]\nServidor = localhost\nBD=\"GIS_8_00\"\n\n[Carteiras]\nC1=GIS_CART1\nC2=GIS_CART2\n");
            INI.IniFileName f = new INI.IniFileName(ini);

            Assert.Equal(new[] { "Geral", "Carteiras" }, f.GetSectionNames());
            Assert.Equal(new[] { "C1", "C2" }, f.GetEntryNames("carteiras"));
            Assert.Equal("localhost", f.GetEntryValue("Geral", "servidor"));
            Assert.Equal("GIS_8_00", f.GetEntryValue("Geral", "BD"));
            Assert.Equal("", f.GetEntryValue("Geral", "Nada"));
            string longo = new string('x', 600);
            // The 600-character line is added under [Carteiras] after the object was created and
            // is still read in full, so each lookup reads the current file.
            File.AppendAllText(ini, "Longo=" + longo + "\n");
            Assert.Equal(longo, f.GetEntryValue("Carteiras", "Longo"));
        }
    }
}
