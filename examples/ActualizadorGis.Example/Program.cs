// Example of ActualizadorGis: an update as a list of the library's tasks, checked (Verificar) and
// then run (Executar), with the result report written to an HTML file.
// Usage: ActualizadorGis.Example.exe <URL of a .zip (file:// or http://127.0.0.1)> <work folder>
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ActualizadorGis;
using NorviTro;

class Program
{
    /// <summary>The property bag that the caller hands the tasks.</summary>
    class Propriedades : ITasqueExecutionInfo
    {
        /// <summary>
        /// Integer ids are stored under their decimal text, so PutPropertyValue(5, x) can be read
        /// back with GetPropertyValue("5"). An unknown name throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, object> valores = new Dictionary<string, object>();
        public bool IsProperty(string propriedade) { return valores.ContainsKey(propriedade); }
        public object GetPropertyValue(int idProperty) { return valores[idProperty.ToString()]; }
        public T GetPropertyValue<T>(int idProperty) { return (T)GetPropertyValue(idProperty); }
        public TResult GetPropertyValue<TProp, TResult>(TProp property) { return (TResult)valores[property.ToString()]; }
        public object GetPropertyValue(string propriedade) { return valores[propriedade]; }
        /// <summary>
        /// Macros are not expanded; the command comes back as given.
        /// </summary>
        public string ReplaceMacros(string comando) { return comando; }
        public void PutPropertyValue(int idProperty, object valor) { valores[idProperty.ToString()] = valor; }
        public void PutPropertyValue(string propriedade, object valor) { valores[propriedade] = valor; }
    }

    static int Main(string[] args)
    {
        if (args.Length != 2)
        {
            Console.Error.WriteLine("uso: ActualizadorGis.Example.exe <url do .zip> <pasta de trabalho>");
            return 2;
        }
        // A relative work folder is resolved against the current directory, so every path below is
        // absolute.
        string pasta = Path.GetFullPath(args[1]);
        string zip = Path.Combine(pasta, "pacote.zip"), extraido = Path.Combine(pasta, "extraido");
        // This also creates the work folder. The download, the copies and the report all go inside
        // it.
        Directory.CreateDirectory(extraido);

        TasqueListGenerica lista = new TasqueListGenerica("Actualização de exemplo");
        lista.AddTasque(new DownloadFileTasque(args[0], zip));
        lista.AddTasque(new UnzipFileTasque(zip, extraido, "FICHEIROS", true));
        lista.AddTasque(new CopyFileTasque(zip, Path.Combine(pasta, "pacote_copia.zip"), true));
        lista.AddTasque(new CopyFolderTasque(extraido, Path.Combine(pasta, "copia")));
        lista.AddTasque(new AvisoTasque("Fim", "A actualização de exemplo terminou."));
        lista.AfterActionExecute += (s, e) => Console.WriteLine("  {0}: {1}", e.Tasque.Descricao, e.Tasque.ExecutionResultInfo);

        Propriedades propriedades = new Propriedades();
        // The unzip task is given this name, and the list is read back as List<string> after the
        // run. It must be in place before the run, or that cast fails.
        propriedades.PutPropertyValue("FICHEIROS", new List<string>());
        HReport relatorio = new HReport("Actualização de exemplo", Encoding.UTF8);
        // Verificar always runs before Executar, on the same list and property bag. Each pass adds
        // its own section to the report.
        foreach (TasqueExecutionModeEnum modo in new[] { TasqueExecutionModeEnum.Verificar, TasqueExecutionModeEnum.Executar })
        {
            Console.WriteLine("{0}:", modo);
            TasqueResultEnum resultado = lista.Executar(propriedades, modo);
            Console.WriteLine("{0}: {1}", modo, resultado);
            relatorio.Body.AddChild(new HReportSection(modo.ToString(), modo.ToString())).AddChild(lista.HResultado());
        }
        Console.WriteLine("Ficheiros extraídos: {0}", string.Join(", ", (List<string>)propriedades.GetPropertyValue("FICHEIROS")));
        string html = Path.Combine(pasta, "resultado.html");
        relatorio.WriteHTML(html);
        Console.WriteLine("Relatório: {0}", html);
        // Gives 0 only when the list's final result is Sucesso, 1 otherwise, and 2 for wrong
        // arguments.
        return lista.ExecutionResultInfo.Result == TasqueResultEnum.Sucesso ? 0 : 1;
    }
}
