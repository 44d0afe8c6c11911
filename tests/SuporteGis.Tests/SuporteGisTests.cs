/*
 * Runs the SuporteGis application code against a seeded SQL Server. It covers loading installation
 * data from the main database, signed session links, the row picker dialog, and the program's
 * jobs. Those jobs include GO-split scripts, built-in query resources, front-end database fixes,
 * portfolio data, the configuration report, and the password and connected-users forms.
 * Ajuda.UsarSeed returns the seeded InstalacaoInfo, which later code also reaches through the
 * static Program.InstInfo, so some tests rely on it having been called first. Dialogs are driven
 * inside Ajuda.Respondedor scopes, which run a given action on a shown form and record the titles
 * seen.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Windows.Forms;
using ActualizadorGis;
using NorviTro;
using SuporteGis.MiteNix;
using Xunit;

namespace SuporteGis.Tests
{
    public class InstalacaoTests
    {
        [Fact]
        public void InstalacaoCarregaDaBDPrincipal()
        {
            // The seeded main database supplies both versions, the COM user and two portfolio
            // rows, in the order given by the "carteira" column.
            InstalacaoInfo inst = Ajuda.UsarSeed();
            Assert.Equal("8.0.12.0", inst.VersaoBD.ToString());
            Assert.Equal("8.0.12.3", inst.VersaoGWApp.ToString());
            Assert.Equal("GISCOM", inst.UtilizadorCOM);
            Assert.Equal(new[] { "GIS_CART1", "GIS_CART2" }, inst.Carteiras.Rows.Cast<DataRow>().Select(r => r["bd"].ToString()));
            Assert.Equal(2, inst.Carteiras.Rows[1]["carteira"]);

            // Pointing BDPrincipal at a portfolio database instead of the main one makes
            // CarregarDaBD throw.
            InstalacaoInfo errada = new InstalacaoInfo();
            errada.InitDefaults();
            errada.BDPrincipal = "GIS_CART1";
            Assert.ThrowsAny<Exception>(() => errada.CarregarDaBD());
        }

        [Fact]
        public void LinkDeSessaoValidoExpiradoOuAlterado()
        {
            InstalacaoInfo inst = new InstalacaoInfo();
            inst.InitDefaults();
            // A password with '&', '=', '?' and a non-ASCII letter checks that the link's encoding
            // survives a round trip.
            inst.PassUtilBD = "p&ss=ñ?";
            string link = QueryString.Build("suporte", inst);

            Assert.True(QueryString.TryParse(link, out string user, out InstalacaoInfo lida));
            Assert.Equal("suporte", user);
            Assert.Equal("GIS_8_00", lida.BDPrincipal);
            Assert.Equal("p&ss=ñ?", lida.PassUtilBD);

            // Reads the private static key by reflection to build a session value holding a time
            // one minute in the past, which TryParse must reject as expired.
            string chave = (string)typeof(QueryString).GetField("key", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            string expirada = HttpUtility.UrlEncode(new Criptador(chave).Encriptar(DateTime.Now.AddMinutes(-1).ToString("s")));
            Assert.False(QueryString.TryParse(link.Substring(0, link.IndexOf("&sessao=")) + "&sessao=" + expirada, out user, out lida));
            // A changed cipher text and a renamed username parameter must each make TryParse
            // return false rather than throw.
            Assert.False(QueryString.TryParse(link.Replace("sessao=", "sessao=A"), out user, out lida));
            Assert.False(QueryString.TryParse(link.Replace("username=", "nome="), out user, out lida));
        }

        [Fact]
        public void PickerDevolveALinhaEscolhidaOuNull()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("name");
            dt.Rows.Add("A_FE");
            dt.Rows.Add("B_FE");

            FormDataTablePicker fechado = new FormDataTablePicker(dt, "name");
            // With no action given, the dialog ends without a choice and DataRowEscolha stays
            // null.
            using (new Ajuda.Respondedor(null))
                fechado.ShowDialog();
            Assert.Null(fechado.DataRowEscolha);

            FormDataTablePicker escolhido = new FormDataTablePicker(dt, "name");
            // The action selects the second list item and clicks the accept button. The picker
            // then returns that very DataRow instance.
            using (new Ajuda.Respondedor(f =>
            {
                f.Controls.OfType<ListBox>().First().SelectedIndex = 1;
                ((Button)f.AcceptButton).PerformClick();
            }))
                escolhido.ShowDialog();
            Assert.Same(dt.Rows[1], escolhido.DataRowEscolha);
        }
    }

    /// <summary>The program's jobs through its own classes, against the seed.</summary>
    public class TrabalhosTests
    {
        /// <summary>
        /// Reloads the seed on each call and returns portfolio row i: 0 is the main portfolio and 1
        /// the northern one.
        /// </summary>
        private static DataRow Carteira(int i) { return Ajuda.UsarSeed().Carteiras.Rows[i]; }

        [Fact]
        public void ExecutarCorreLotesGOETrazOUltimoResultado()
        {
            // The script is split on GO lines and only the last batch's result is returned. The
            // next line shows that empty batches from a leading or trailing GO are skipped.
            DataTable dt = Queries.Executar("SELECT 1 AS a" + Environment.NewLine + "GO" + Environment.NewLine + "SELECT numero FROM RECIBO ORDER BY numero", Carteira(1));
            Assert.Equal("numero", dt.Columns[0].ColumnName);
            Assert.Equal("R2001", dt.Rows[0][0]);
            Assert.Equal("a", Queries.Executar("GO" + Environment.NewLine + "SELECT 1 AS a" + Environment.NewLine + "GO", Carteira(1)).Columns[0].ColumnName);

            // PRINT output becomes one row per message in a "Message" column.
            DataTable mensagens = Queries.Executar("PRINT 'um'" + Environment.NewLine + "PRINT 'dois'", Carteira(0));
            // Mono's SqlClient repeats the text of its message list in e.Message, hence the first line only.
            Assert.Equal(new[] { "um", "dois" }, mensagens.Rows.Cast<DataRow>().Select(r => r["Message"].ToString().Split('\n')[0]));
        }

        [Fact]
        public void ErroDeSQLViraLinhaComMessageNumberELineNumber()
        {
            // A SQL error comes back as a single row with Message, Number and LineNumber columns
            // rather than an exception. Number is text, here "208" for an unknown object.
            DataTable dt = Queries.Executar("SELECT *" + Environment.NewLine + "FROM TABELA_QUE_NAO_HA", Carteira(0));
            Assert.Equal(new[] { "Message", "Number", "LineNumber" }, dt.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal("208", dt.Rows[0]["Number"]);
            Assert.Contains("TABELA_QUE_NAO_HA", dt.Rows[0]["Message"].ToString());
        }

        [Fact]
        public void QueriesProntosCorremNaSeed()
        {
            DataRow carteira = Carteira(0);
            // Every text below counts as passing when its result lacks the error shape, that is a
            // "Number" column. The failing text and its first cell go into the assertion message.
            List<string> textos = new List<string>
            {
                Properties.Resources.SQLListaBaseDeDados, Properties.Resources.SQLInfoSql, Properties.Resources.SQLClientesCfg,
                Properties.Resources.SQLUltimosEventos, Properties.Resources.SQLEstouros, Properties.Resources.SQLContratosActivos,
                Properties.Resources.SQLStatEntradaRecibos, Properties.Resources.SQLStatTransfer, Properties.Resources.SQLRegistosPorTabela,
                Properties.Resources.SQLTransbancDescobrar, string.Format(Properties.Resources.SQLFix3227, "GIS_8_00_FE"),
                "UPDATE TRF_ENTIDADE SET cheque=CAST(SIN(trf_entidade*(modrec+modapo+modcob+modliq))*100000 AS INT); SELECT * FROM TRF_ENTIDADE",
                "UPDATE companhia SET corretor=1 WHERE codigo=1" + Environment.NewLine + "SELECT @@ROWCOUNT AS registos_alterados",
                "INSERT INTO EVENTO (data, tipo) VALUES ('2026-12-13 10:00:00', 'TESTE')" + Environment.NewLine + "SELECT @@IDENTITY AS ultima_primary_key",
            };
            foreach (string tabela in new[] { "CARTEIRA", "CC_CFG", "CC_CFG_LANCAMENTO", "COMISSAO", "CONSUMIDOR", "CONSUMIDOR_TIPO_EVENTO", "CTB_CFG",
                "CTB_CFG_CONTA", "CTB_CFG_LANCAMENTO", "MARTGIS", "SYS_CFG", "SYS_PARAM", "TRF_ENTIDADE", "TRF_PARAM", "TRF_GIS_MASCARAS", "XLSDATA" })
                textos.Add("SELECT * FROM " + tabela);

            foreach (string texto in textos)
            {
                DataTable dt = Queries.Executar(texto, carteira);
                Assert.True(!dt.Columns.Contains("Number"), texto + " -> " + (dt.Rows.Count > 0 ? dt.Rows[0][0] : ""));
            }
            // Filtering the database list to GIS_CART% must find exactly the two portfolio
            // databases.
            Assert.Equal(2, Queries.Executar(Properties.Resources.SQLListaBaseDeDados.Replace("ORDER BY name", "WHERE name LIKE 'GIS_CART%'"), carteira).Rows.Count);
            Assert.Contains("sysindexes", Properties.Resources.SQLRegistosPorTabela);
            // Row counts are read from sysindexes, and TRF_ENTIDADE holds 2 rows in the seed.
            DataTable registos = Queries.Executar(Properties.Resources.SQLRegistosPorTabela, carteira);
            Assert.Equal("2", registos.Select("tabela = 'TRF_ENTIDADE'")[0]["registos"].ToString());
        }

        [Fact]
        public void Fix3227EResetDoFEUsamABDDoFE()
        {
            Ajuda.UsarSeed();
            FEUtil fe = new FEUtil();
            // ProcuraBDFE(null) finds the front-end database GIS_8_00_FE. Its name then fills the
            // {0} placeholder of the fix and reset queries.
            Assert.True(fe.ProcuraBDFE(null));
            Assert.Equal("GIS_8_00_FE", fe.NomeDaBD);

            DataTable atalhos = Queries.Executar(string.Format(Properties.Resources.SQLFix3227, fe.NomeDaBD), Program.InstInfo.Carteiras.Rows[0]);
            Assert.DoesNotContain("RUI", atalhos.Rows.Cast<DataRow>().Select(r => r["utilizador"].ToString()));

            // The password reset touches exactly one row and leaves ADMIN with an empty password
            // and 0 attempts.
            Assert.Equal(1, Queries.UpdateGenerico(string.Format(Properties.Resources.SQLUpdatePassFE, fe.NomeDaBD)));
            DataTable admin = Queries.ExecutarGenerico("SELECT password, tentativas FROM GIS_8_00_FE..UTILIZADOR WHERE login = 'ADMIN'");
            Assert.Equal("", admin.Rows[0]["password"]);
            Assert.Equal(0, admin.Rows[0]["tentativas"]);
        }

        [Fact]
        public void SemBDDoFEAvisaEDevolveFalse()
        {
            // A server with no front-end database and BDPrincipal set to master makes ProcuraBDFE
            // show exactly one dialog, titled with the application title. It then returns false
            // and leaves NomeDaBD empty.
            InstalacaoInfo vazia = new InstalacaoInfo();
            vazia.Servidor = Ajuda.ServidorVazio;
            vazia.BDPrincipal = "master";
            Program.InstInfo = vazia;
            FEUtil fe = new FEUtil();
            using (Ajuda.Respondedor dialogos = new Ajuda.Respondedor(null))
            {
                Assert.False(fe.ProcuraBDFE(null));
                Assert.Equal(new[] { Properties.Resources.TituloAplicacao }, dialogos.Vistos);
            }
            Assert.Equal("", fe.NomeDaBD);
        }

        [Fact]
        public void CheckGISDescarregaECorreNaSeed()
        {
            // Downloads the check script from the address in HardCodedInfo, so this test needs
            // network access, and runs it without an error result.
            string texto = WebHelper.DownloadDataAsString(HardCodedInfo.UrlCheckGIS);
            Assert.Contains("CheckGIS", texto);
            DataTable dt = Queries.Executar(texto, Carteira(0));
            Assert.False(dt.Columns.Contains("Number"), dt.Rows.Count > 0 ? dt.Rows[0][0].ToString() : "");
        }

        [Fact]
        public void DadosDaCarteiraERelatorioDasConfiguracoes()
        {
            // Load fills the typed INFO and ST_TRANSFER tables for portfolio 1, and Row0 gives
            // INFO's first row.
            CarteiraDataSet ds = new CarteiraDataSet();
            ds.Load(Carteira(1));
            Assert.Equal(new DateTime(2026, 12, 2, 8, 0, 0), ds.INFO.Row0.transferDataUltimoProcessamento);
            Assert.True(ds.INFO.Row0.expedicaoUsa);
            Assert.True(ds.ST_TRANSFER.TemRecibosEntrados);
            Assert.False(ds.ST_TRANSFER.TemRecibosCobrados);

            // The report reads Program.InstInfo, set by the UsarSeed call inside Carteira(1). Each
            // portfolio heading joins name, server, database and document database, and table ids
            // are prefixed with the database name.
            string html = new InfoGeral().Relatorio().GetHTML();

            Assert.Contains("Dados do servidor", html);
            Assert.Contains("Carteira Principal [localhost - GIS_CART1 - GIS_CART1_DOC]", html);
            Assert.Contains("Carteira Norte [localhost - GIS_CART2 - GIS_CART2_DOC]", html);
            Assert.Contains("id=\"table_GIS_CART2_ST_TRANSFER\"", html);
            Assert.Contains("Microsoft SQL Server stand-in", html);
            Assert.Contains("EUR", html);
        }

        [Fact]
        public void PasswordDoDiaNaJanelaReservado()
        {
            FormPasswordDia form = new FormPasswordDia();
            string mostrada = null;
            // Closing the form in its Shown handler ends ShowDialog, after the first TextBox has
            // already been read.
            form.Shown += delegate { mostrada = form.Controls.OfType<TextBox>().First().Text; form.Close(); };
            form.ShowDialog();

            // The shown password must equal PasswordDoDia for today, be 8 uppercase letters or
            // digits, and differ from tomorrow's.
            Assert.Equal(Criptador.PasswordDoDia(DateTime.Today), mostrada);
            Assert.Matches("^[A-Z0-9]{8}$", mostrada);
            Assert.NotEqual(Criptador.PasswordDoDia(DateTime.Today.AddDays(1)), mostrada);
        }

        [Fact]
        public void UtilizadoresLigadosMostraOErroDeCadaCarteira()
        {
            FormUtilizadoresLigados form = new FormUtilizadoresLigados(Ajuda.UsarSeed());
            DataTable dt = null;
            form.Shown += delegate { dt = (DataTable)form.Controls.OfType<DataGridView>().First().DataSource; form.Close(); };
            form.ShowDialog();

            Assert.Equal(new[] { "Carteira Principal", "Carteira Norte" }, dt.Rows.Cast<DataRow>().Select(r => r["Carteira"].ToString()));
            // Each portfolio gets one row, and with the seeded server every row carries a
            // non-empty "Erro" text instead of users.
            Assert.All(dt.Rows.Cast<DataRow>(), r => Assert.NotEqual("", r["Erro"].ToString()));
        }
    }
}
