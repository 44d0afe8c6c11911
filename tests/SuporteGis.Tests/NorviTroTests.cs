/*
 * Exercises NorviTro helpers in five independent test classes. HReport output is parsed as XML and
 * probed with XPath. Criptador is checked for round-trip encryption, DecimalTextBox for its key
 * filtering under a fixed culture, and CopyRecordset for its DataTable-to-ADODB conversion.
 * SqlDBHelperSimplex and SqlDA run against a live database on the local server. The only shared
 * state is the static connection info, and each database test creates its own uniquely named
 * table, so the tests do not depend on run order.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using NorviTro;
using Xunit;

namespace SuporteGis.Tests
{
    public class HReportTests
    {
        /// <summary>
        /// Builds one section holding a grid, a record table and a paragraph, then checks the
        /// generated HTML structure, the ids derived from the section id, escaping and the embedded
        /// script and style.
        /// </summary>
        [Fact]
        public void HtmlDeUmaSeccaoComGrelhaERegisto()
        {
            HReport report = new HReport("Relatório", Encoding.UTF8);
            // AddChild returns the added child typed as a general element, hence the cast. The
            // section id "a" is what produces the ids mmcontrol_a and mmcontent_a checked below.
            HReportSection seccao = (HReportSection)report.Body.AddChild(new HReportSection("Secção A", "a"));
            HReportTableGrid grelha = new HReportTableGrid("Contratos", "contratos");
            grelha.AddColumn("ramo", "Ramo", HReportStyles.none);
            grelha.AddColumn("premio", "Prémio", HReportStyles.cell_right);
            // AddCells fills cells in column order, so 12.5 lands under "Prémio", the column
            // created with cell_right; that is why td[2] carries that class.
            grelha.AddRow().AddCells("AUTO", 12.5m);
            seccao.AddChild(grelha);
            // The record table has 4 columns but the row fills only a label and a value, so the
            // assertion on td[3] expects the rest padded by one cell spanning 4 - 2 = 2 columns.
            HReportTableRecord registo = new HReportTableRecord("", "", 4);
            // AppendValue(true) renders the boolean as "Sim", as asserted below.
            registo.AddRow().AppendLabel("Versão:").AppendValue(true);
            seccao.AddChild(registo);
            HReportElement ajuda = seccao.AddChild(HReportBlockTypes.p);
            // With this flag the bare URL inside the text becomes the first anchor, and AppendLink
            // adds the second. The '<' and '&' in both texts must come out escaped, or the XML
            // load below would fail.
            ajuda.ConvertTextURLsToLinks = true;
            ajuda.AppendText("Prémio < 10 & ver http://gis.pt/ajuda").AppendLink("http://gis.pt/?a=1&b=2", "Termos & condições");

            string html = report.GetHTML();

            XmlDocument doc = new XmlDocument { XmlResolver = null };
            // The doctype part before "<html" is cut off. The HTML-only entities minus, copy and
            // nbsp are swapped for plain characters because XmlDocument knows only the predefined
            // XML entities. A null XmlResolver keeps the load from fetching anything external.
            doc.LoadXml(html.Substring(html.IndexOf("<html", StringComparison.Ordinal)).Replace("&minus;", "-").Replace("&copy;", "c").Replace("&nbsp;", " "));
            Assert.NotNull(doc.SelectSingleNode("//div[@class='hreport_section' and @id='a']/div[@id='mmcontent_a']"));
            Assert.Equal("hreport_toggleSection('mmcontrol_a','mmcontent_a')", doc.SelectSingleNode("//span[@id='mmcontrol_a']/@onclick").Value);
            Assert.Equal("Prémio", doc.SelectSingleNode("//table[@id='table_contratos']/thead/tr/th[2]").InnerText);
            Assert.Equal("cell_right", doc.SelectSingleNode("//table[@id='table_contratos']/tbody/tr/td[2]/@class").Value);
            Assert.Equal("copy_to_clipBoard('table_contratos')", doc.SelectSingleNode("//caption/span/a/@onclick").Value);
            Assert.Equal("Sim", doc.SelectSingleNode("//div[@class='hreport_tablerecord']//td[2]").InnerText);
            Assert.Equal("2", doc.SelectSingleNode("//div[@class='hreport_tablerecord']//td[3]/@colspan").Value);
            // InnerText concatenates the text and the anchor text with entities decoded, so seeing
            // '<' and '&' here proves they were escaped rather than dropped.
            Assert.Equal("Prémio < 10 & ver http://gis.pt/ajudaTermos & condições", doc.SelectSingleNode("//p[a]").InnerText);
            Assert.Equal("http://gis.pt/ajuda", doc.SelectSingleNode("(//p/a)[1]/@href").Value);
            Assert.Equal("http://gis.pt/?a=1&b=2", doc.SelectSingleNode("(//p/a)[2]/@href").Value);
            // The script functions and the CSS are expected inside the page itself, not referenced
            // from outside.
            Assert.Contains("function hreport_toggleSection(controlId, contentId)", html);
            Assert.Contains("function copy_to_clipBoard(tableId)", html);
            Assert.Contains(".hreport_sectiontitle", html);
        }
    }

    public class CriptadorTests
    {
        [Fact]
        public void DesencriptaOQueEncriptouEAChaveErradaFalha()
        {
            // Checks a round trip of text with a non-ASCII character. Decrypting with a different
            // passphrase must throw (any exception type), and an empty passphrase is refused
            // already in the constructor.
            Criptador c = new Criptador("chave de teste");
            string cifrado = c.Encriptar("Utilizador ñ 1");
            Assert.NotEqual("Utilizador ñ 1", cifrado);
            Assert.Equal("Utilizador ñ 1", c.Desencriptar(cifrado));
            Assert.ThrowsAny<Exception>(() => new Criptador("outra").Desencriptar(cifrado));
            Assert.Throws<ArgumentNullException>(() => new Criptador(""));
        }
    }

    public class DecimalTextBoxTests
    {
        /// <summary>
        /// Subclass that reaches the box's protected hooks so keystrokes and focus can be simulated
        /// without a window.
        /// </summary>
        class Caixa : DecimalTextBox
        {
            /// <summary>
            /// Simulates typing one character at the end. The caret moves to the end, OnKeyPress
            /// runs, and only if the box did not mark the key handled is its possibly rewritten
            /// KeyChar appended. A rejected key returns '\0'; otherwise the character actually
            /// inserted is returned, which is how the '.'-to-',' rewrite shows up.
            /// </summary>
            public char Tecla(char c)
            {
                SelectionStart = Text.Length;
                KeyPressEventArgs e = new KeyPressEventArgs(c);
                OnKeyPress(e);
                if (!e.Handled) { SetText(Text + e.KeyChar); }
                return e.Handled ? '\0' : e.KeyChar;
            }

            public void Limpar() { SetText(""); }

            public void Entrar() { OnEnter(EventArgs.Empty); }
        }

        [Fact]
        public void RegrasDasTeclas()
        {
            CultureInfo antes = Thread.CurrentThread.CurrentCulture;
            // pt-PT makes ',' the decimal separator. The previous culture is restored in finally
            // so other tests on this thread do not inherit it.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pt-PT");
            try
            {
                // Sequence traced: '-' refused (negatives off), "1", '.' rewritten to ',', a
                // second ',' refused, "2", "5", then '7' refused. The text "1,25" has only 4 of
                // the 10 allowed characters, so the refusal comes from the two-decimal limit. 'x'
                // is refused as a non-digit.
                Caixa caixa = new Caixa { AceitaNegativos = false, MaxLength = 10 };
                caixa.Limpar();
                decimal visto = -1;
                caixa.ValorChanged += delegate { visto = caixa.Valor; };
                Assert.Equal('\0', caixa.Tecla('-'));
                Assert.Equal('1', caixa.Tecla('1'));
                Assert.Equal(',', caixa.Tecla('.'));
                Assert.Equal('\0', caixa.Tecla(','));
                Assert.Equal('2', caixa.Tecla('2'));
                Assert.Equal('5', caixa.Tecla('5'));
                Assert.Equal('\0', caixa.Tecla('7'));
                Assert.Equal('\0', caixa.Tecla('x'));
                // ValorChanged fired as the text changed, and the last value it saw is the parsed
                // 1.25.
                Assert.Equal(1.25m, visto);
                // Valor set directly with five decimals, as when loaded from the database; on
                // Enter the text shows only two, "1,23".
                Caixa daBD = new Caixa { Valor = 1.23456m };
                daBD.Entrar();
                Assert.Equal("1,23", daBD.Text);
                // After negatives are allowed and the box is cleared, '-' is accepted as the first
                // character.
                caixa.AceitaNegativos = true;
                caixa.Limpar();
                Assert.Equal('-', caixa.Tecla('-'));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = antes;
            }
        }
    }

    public class CopyRecordsetTests
    {
        [Fact]
        public void ConvertToRecordsetCopiaCamposELinhas()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("id", typeof(int));
            dt.Columns.Add("nome", typeof(string));
            dt.Columns.Add("premio", typeof(decimal));
            dt.Rows.Add(1, "ANA", 10.5m);
            dt.Rows.Add(2, DBNull.Value, 7m);

            // The asserts give the type mapping: int becomes adInteger, string becomes
            // adLongVarChar, and decimal becomes adDecimal with NumericScale 7.
            ADODB.Recordset rs = CopyRecordset.ConvertToRecordset(dt);

            Assert.Equal(3, rs.Fields.Count);
            Assert.Equal(2, rs.RecordCount);
            Assert.Equal(ADODB.DataTypeEnum.adInteger, rs.Fields[0].Type);
            Assert.Equal(ADODB.DataTypeEnum.adLongVarChar, rs.Fields[1].Type);
            Assert.Equal(ADODB.DataTypeEnum.adDecimal, rs.Fields[2].Type);
            Assert.Equal(7, rs.Fields[2].NumericScale);
            // The values read are those of the second DataRow (id 2, null name), so the recordset
            // is left positioned on the last copied row, and DBNull passes through unchanged.
            Assert.Equal(2, rs.Fields[0].Value);
            Assert.Equal(DBNull.Value, rs.Fields[1].Value);
        }
    }

    /// <summary>NorviTro's data access against the SQL Server stand-in.</summary>
    public class SqlDATests
    {
        /// <summary>
        /// One static connection to GIS_CART2 on the local server, used by every test in this
        /// class.
        /// </summary>
        private static readonly SqlConnInfo Testes = new SqlConnInfo("localhost", "GIS_CART2", "sa", "");

        /// <summary>
        /// Creates a table named "T" plus 8 hex digits of a new GUID so runs do not collide. The
        /// table has an identity key starting at 1, a NOT NULL nome used later to provoke an error,
        /// a decimal(10,2) and a datetime. The tables are left in place afterwards.
        /// </summary>
        private static string NovaTabela()
        {
            string nome = "T" + Guid.NewGuid().ToString("N").Substring(0, 8);
            SqlDBHelperSimplex.ExecutarComando(Testes, "CREATE TABLE " + nome + " (id int IDENTITY(1,1) PRIMARY KEY, nome nvarchar(50) NOT NULL, valor decimal(10,2), data datetime)");
            return nome;
        }

        [Fact]
        public void FillScalarEInsertComIdentity()
        {
            string t = NovaTabela();
            // ExecutarInsert returns the new identity value, so a fresh table yields 1 and then 2.
            Assert.Equal(1, SqlDBHelperSimplex.ExecutarInsert(Testes, "INSERT INTO " + t + " (nome, valor, data) VALUES ('a', 1.5, '2026-01-02 03:04:05')"));
            Assert.Equal(2, SqlDBHelperSimplex.ExecutarInsert(Testes, "INSERT INTO " + t + " (nome) VALUES ('b')"));

            // The third argument names the key column. That column comes back with
            // AutoIncrementSeed -1, so rows added locally get negative ids that cannot clash with
            // database ids.
            DataTable dt = SqlDBHelperSimplex.GetQuery(Testes, "SELECT * FROM " + t + " ORDER BY id", "id");

            Assert.Equal(typeof(int), dt.Columns["id"].DataType);
            Assert.Equal(typeof(decimal), dt.Columns["valor"].DataType);
            Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5), dt.Rows[0]["data"]);
            Assert.Equal(1.5m, dt.Rows[0]["valor"]);
            Assert.Equal(-1, dt.Columns["id"].AutoIncrementSeed);
            // The third argument of GetScalar is returned when the value is NULL: row 2 has no
            // valor, so "x" comes back, while its nome "b" is returned as is.
            Assert.Equal("b", SqlDBHelperSimplex.GetScalar(Testes, "SELECT nome FROM " + t + " WHERE id = 2", "x"));
            Assert.Equal("x", SqlDBHelperSimplex.GetScalar(Testes, "SELECT valor FROM " + t + " WHERE id = 2", "x"));
        }

        [Fact]
        public void ExecuteNonQueryFazCommitOuRollbackDoLoteTodo()
        {
            string t = NovaTabela();
            // Statements separated by a newline run as one batch, and the counts add up: 1 + 1 = 2
            // rows.
            Assert.Equal(2, SqlDBHelperSimplex.ExecutarComando(Testes, "INSERT INTO " + t + " (nome) VALUES ('a')\nINSERT INTO " + t + " (nome) VALUES ('b')"));
            SqlException erro = Assert.Throws<SqlException>(() =>
                SqlDBHelperSimplex.ExecutarComando(Testes, "INSERT INTO " + t + " (nome) VALUES ('c')\nINSERT INTO " + t + " (nome) VALUES (NULL)"));
            Assert.Equal(515, erro.Number);
            Assert.Equal(2, erro.LineNumber);
            Assert.Equal(2L, Convert.ToInt64(SqlDBHelperSimplex.GetScalar(Testes, "SELECT COUNT(*) FROM " + t, 0)));
            Assert.NotNull(erro.Data["query"]);

            // DateTime.MinValue falls below the SQL datetime range, so 'd' fails. The same SqlDA
            // still inserts 'e' afterwards, giving 2 + 1 = 3 rows.
            using (SqlDA da = new SqlDA(Testes, "teste"))
            {
                SqlQueryInfo semData = new SqlQueryInfo("INSERT INTO " + t + " (nome, data) VALUES ('d', @data)", "teste");
                semData.Command.Parameters.Add("@data", SqlDbType.DateTime).Value = DateTime.MinValue;
                Assert.ThrowsAny<Exception>(() => da.ExecuteNonQuery(semData));
                da.ExecuteNonQuery(new SqlQueryInfo("INSERT INTO " + t + " (nome) VALUES ('e')", "teste"));
            }
            Assert.Equal(3L, Convert.ToInt64(SqlDBHelperSimplex.GetScalar(Testes, "SELECT COUNT(*) FROM " + t, 0)));
        }

        [Fact]
        public void GravarDataTableInsereAlteraEApaga()
        {
            string t = NovaTabela();
            SqlDBHelperSimplex.ExecutarComando(Testes, "INSERT INTO " + t + " (nome, valor) VALUES ('a', 1)\nINSERT INTO " + t + " (nome, valor) VALUES ('b', 2)");
            string query = "SELECT * FROM " + t;
            // Loaded with "id" as key. One row is edited, one is deleted, and one is added with a
            // null id, which the seed of -1 turns into a temporary negative id.
            DataTable dt = SqlDBHelperSimplex.GetQuery(Testes, query + " ORDER BY id", "id");
            dt.Rows[0]["valor"] = 10m;
            dt.Rows[1].Delete();
            DataRow nova = dt.Rows.Add(null, "c", 3m);

            // The result 3 counts one update, one delete and one insert. The new row's temporary
            // id is then replaced by the database identity 3, the next value after 1 and 2.
            Assert.Equal(3, SqlDBHelperSimplex.GravarDataTable(Testes, dt, query, true));

            Assert.Equal(3, nova["id"]);
            DataTable depois = SqlDBHelperSimplex.GetQuery(Testes, query + " ORDER BY id");
            Assert.Equal(2, depois.Rows.Count);
            Assert.Equal(10m, depois.Rows[0]["valor"]);
            Assert.Equal("c", depois.Rows[1]["nome"]);

            // Second table whose key is chosen by the caller rather than an identity. After
            // saving, the row keeps the 50 it was given.
            string codigos = "C" + Guid.NewGuid().ToString("N").Substring(0, 8);
            SqlDBHelperSimplex.ExecutarComando(Testes, "CREATE TABLE " + codigos + " (codigo int PRIMARY KEY, nome nvarchar(50))");
            DataTable dc = SqlDBHelperSimplex.GetQuery(Testes, "SELECT * FROM " + codigos, "codigo");
            DataRow escolhido = dc.Rows.Add(50, "d");
            SqlDBHelperSimplex.GravarDataTable(Testes, dc, "SELECT * FROM " + codigos, true);
            Assert.Equal(50, escolhido["codigo"]);
        }
    }
}
