using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ActualizadorGis;
using SuporteGis;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SuporteGis.Tests
{
    /// <summary>
    /// What the tests share. The SQL Server stand-in runs on localhost (port 1433, the seed) and on
    /// port 1434 (no GIS databases), as test.sh starts them.
    /// </summary>
    static class Ajuda
    {
        public const string ServidorVazio = "127.0.0.1,1434";

        /// <summary>Program.InstInfo as the installation dialog leaves it on the seed.</summary>
        public static InstalacaoInfo UsarSeed()
        {
            InstalacaoInfo inst = new InstalacaoInfo();
            inst.InitDefaults();
            inst.CarregarDaBD();
            Program.InstInfo = inst;
            return inst;
        }

        public static string PastaTemp()
        {
            string pasta = Path.Combine(Path.GetTempPath(), "gis_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(pasta);
            return pasta;
        }

        /// <summary>
        /// While it lives, answers each modal dialog (message box, picker) that opens on this
        /// thread: acao runs on it, then it is closed. Vistos holds the titles of those dialogs.
        /// </summary>
        public class Respondedor : IDisposable
        {
            public readonly List<string> Vistos = new List<string>();
            private readonly Timer timer = new Timer();

            public Respondedor(Action<Form> acao)
            {
                timer.Interval = 150;
                timer.Tick += delegate
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                        if (f.Modal && f.Visible)
                        {
                            Vistos.Add(f.Text);
                            if (acao != null) acao(f);
                            if (f.Visible) f.Close();
                        }
                };
                timer.Start();
            }

            public void Dispose()
            {
                timer.Dispose();
            }
        }
    }

    /// <summary>The property bag that a caller hands the tasks.</summary>
    class Propriedades : ITasqueExecutionInfo
    {
        private readonly Dictionary<string, object> valores = new Dictionary<string, object>();

        public bool IsProperty(string propriedade) { return valores.ContainsKey(propriedade); }
        public object GetPropertyValue(int idProperty) { return GetPropertyValue(idProperty.ToString()); }
        public T GetPropertyValue<T>(int idProperty) { return (T)GetPropertyValue(idProperty); }
        public TResult GetPropertyValue<TProp, TResult>(TProp property) { return (TResult)GetPropertyValue(property.ToString()); }
        public object GetPropertyValue(string propriedade) { return valores[propriedade]; }
        public string ReplaceMacros(string comando) { return comando; }
        public void PutPropertyValue(int idProperty, object valor) { PutPropertyValue(idProperty.ToString(), valor); }
        public void PutPropertyValue(string propriedade, object valor) { valores[propriedade] = valor; }
    }
}
