// Part of the SQL Server stand-in (stubs/SqlServer): one session's SQLite connection, and the
// T-SQL that the project's SQL uses turned into SQLite (statements split as T-SQL splits them,
// db..table, master..sysdatabases, sysobjects/sysindexes, @@ variables, TOP, IDENTITY, N'').
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    public class Engine : IDisposable
    {
        private static readonly HashSet<string> Starters = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            { "SELECT", "INSERT", "UPDATE", "DELETE", "PRINT", "SET", "USE", "CREATE", "DROP", "ALTER", "TRUNCATE", "EXEC", "EXECUTE", "DECLARE" };

        private readonly string dataDir;
        private SqliteConnection conn;
        private readonly HashSet<string> attached = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private bool pendingBegin, inTransaction, fmtOnly, browse;
        private long lastRowCount;

        public string Database { get; private set; }
        public string LastError { get; private set; }

        public Engine(string dataDir, string database, bool create)
        {
            this.dataDir = dataDir;
            Open(database, create);
        }

        public static string FileOf(string dataDir, string database)
        {
            foreach (string f in Directory.GetFiles(dataDir, "*.db"))
                if (string.Equals(Path.GetFileNameWithoutExtension(f), database, StringComparison.OrdinalIgnoreCase))
                    return f;
            return Path.Combine(dataDir, database + ".db");
        }

        public static bool Exists(string dataDir, string database)
        {
            return File.Exists(FileOf(dataDir, database));
        }

        private void Open(string database, bool create)
        {
            string file = FileOf(dataDir, database);
            if (!create && !File.Exists(file))
                throw new SqlError(911, string.Format("Database '{0}' does not exist. Make sure that the name is entered correctly.", database));
            SqliteConnection c = new SqliteConnection(new SqliteConnectionStringBuilder
            {
                DataSource = file, Mode = SqliteOpenMode.ReadWriteCreate, Pooling = false, DefaultTimeout = 30
            }.ToString());
            c.Open();
            c.CreateFunction("SIN", (double x) => Math.Sin(x), true);
            using (SqliteCommand cmd = c.CreateCommand())
            {
                cmd.CommandText = "PRAGMA journal_mode=WAL";
                cmd.ExecuteNonQuery();
            }
            conn?.Dispose();
            conn = c;
            attached.Clear();
            Database = Path.GetFileNameWithoutExtension(file);
        }

        public void Dispose() { conn?.Dispose(); }

        // ---- transactions (TDS transaction manager requests) ----

        public void Begin() { pendingBegin = true; }

        public void Commit() { EndTransaction("COMMIT"); }

        public void Rollback() { EndTransaction("ROLLBACK"); }

        private void EndTransaction(string verb)
        {
            pendingBegin = false;
            if (!inTransaction)
                return;
            inTransaction = false;
            Run(verb);
        }

        private void Run(string sql)
        {
            using (SqliteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }
        }

        // ---- batches ----

        /// <summary>
        /// Runs a batch and writes its results, messages and errors. inProc: the batch is the
        /// statement of an RPC (sp_executesql), so DONEINPROC tokens end each statement.
        /// Returns false when a statement failed.
        /// </summary>
        public bool ExecuteBatch(string sql, IList<SqliteParameter> parameters, TokenWriter w, bool inProc)
        {
            byte done = inProc ? (byte)0xFF : (byte)0xFD;
            bool ok = true;
            List<Statement> statements = Split(sql);
            for (int i = 0; i < statements.Count; i++)
            {
                bool last = i == statements.Count - 1;
                ushort more = (ushort)(last && !inProc ? 0 : TokenWriter.DoneMore);
                try
                {
                    Execute(statements[i], parameters, w, done, more);
                }
                catch (Exception e) when (e is SqliteException || e is SqlError || e is FormatException || e is InvalidOperationException)
                {
                    SqlError err = e as SqlError ?? (e is SqliteException se ? SqlError.From(se) : new SqlError(50000, e.Message));
                    int line = statements[i].Line;
                    Match near = Regex.Match(err.Message, @"near '(.+)'");
                    int at = near.Success ? statements[i].Text.IndexOf(near.Groups[1].Value, StringComparison.Ordinal) : -1;
                    if (at > 0)
                        line += statements[i].Text.Take(at).Count(ch => ch == '\n');
                    LastError = string.Format("line {0}: {1}", line, err.Message);
                    // Every failure is reported at severity 16 with a number from SqlError. The
                    // line is moved forward when the message quotes a 'near' fragment that is
                    // found in the statement. SQL Server sends its own severity for each error.
                    w.Message(true, err.Number, 16, err.Message, line);
                    w.Done(done, (ushort)(more | TokenWriter.DoneError), 0, 0);
                    ok = false;
                }
            }
            if (statements.Count == 0 && !inProc)
                w.Done(done, 0, 0, 0);
            return ok;
        }

        private void Execute(Statement st, IList<SqliteParameter> parameters, TokenWriter w, byte done, ushort more)
        {
            string text = st.Text;
            string first = FirstWord(text);
            bool print = first.Equals("PRINT", StringComparison.OrdinalIgnoreCase);
            Match m;
            if (first.Equals("SET", StringComparison.OrdinalIgnoreCase))
            {
                foreach (Match o in Regex.Matches(text, @"\b(FMTONLY|NO_BROWSETABLE)\s+(ON|OFF)\b", RegexOptions.IgnoreCase))
                {
                    bool on = o.Groups[2].Value.Equals("ON", StringComparison.OrdinalIgnoreCase);
                    if (o.Groups[1].Value.Equals("FMTONLY", StringComparison.OrdinalIgnoreCase)) fmtOnly = on; else browse = on;
                }
                w.Done(done, more, 0, 0);
                return;
            }
            if ((m = Regex.Match(text, @"^\s*USE\s+\[?(\w+)\]?\s*$", RegexOptions.IgnoreCase)).Success)
            {
                string old = Database;
                // USE replaces the whole SQLite connection with one on the other file. The
                // attachments are cleared, so any db..table is attached again on next use.
                Open(m.Groups[1].Value, false);
                w.EnvChange(1, Database, old);
                w.Message(false, 5701, 0, string.Format("Changed database context to '{0}'.", Database), st.Line);
                w.Done(done, more, 0, 0);
                return;
            }
            if ((m = Regex.Match(text, @"^\s*CREATE\s+DATABASE\s+\[?(\w+)\]?\s*$", RegexOptions.IgnoreCase)).Success)
            {
                if (Exists(dataDir, m.Groups[1].Value))
                    throw new SqlError(1801, string.Format("Database '{0}' already exists. Choose a different database name.", m.Groups[1].Value));
                // CREATE DATABASE only makes an empty .db file in dataDir. The regex accepts
                // nothing but a bare name, so a statement with options does not match here.
                new Engine(dataDir, m.Groups[1].Value, true).Dispose();
                w.Done(done, more, 0, 0);
                return;
            }
            if (fmtOnly && !first.Equals("SELECT", StringComparison.OrdinalIgnoreCase))
            {
                w.Done(done, more, 0, 0);
                return;
            }

            string sql = Rewrite(text, out bool sysdb, out bool sysobj);
            if (print)
                sql = "SELECT " + Regex.Replace(sql, @"^\s*PRINT\s+", "", RegexOptions.IgnoreCase);
            if (sysdb) RefreshSysDatabases();
            if (sysobj) RefreshSysObjects();
            // BEGIN is sent only just before the next statement runs after a Begin request. A
            // Begin followed at once by Commit or Rollback therefore runs nothing, whereas SQL
            // Server starts the transaction when the request arrives.
            if (pendingBegin)
            {
                Run("BEGIN");
                pendingBegin = false;
                inTransaction = true;
            }

            using (SqliteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = sql;
                if (parameters != null)
                    foreach (SqliteParameter p in parameters)
                        if (Regex.IsMatch(sql, Regex.Escape(p.ParameterName) + @"\b", RegexOptions.IgnoreCase))
                            cmd.Parameters.Add(new SqliteParameter(p.ParameterName, p.Value));
                using (SqliteDataReader r = cmd.ExecuteReader())
                {
                    if (print)
                    {
                        r.Read();
                        w.Message(false, 0, 0, Convert.ToString(r.GetValue(0), CultureInfo.InvariantCulture), st.Line);
                        w.Done(done, more, 0, 0);
                        return;
                    }
                    if (r.FieldCount == 0)
                    {
                        int n = r.RecordsAffected;
                        lastRowCount = Math.Max(n, 0);
                        w.Done(done, (ushort)(more | (n >= 0 ? TokenWriter.DoneCount : 0)), 0, Math.Max(n, 0));
                        return;
                    }
                    SendResultSet(r, sql, w);
                    w.Done(done, (ushort)(more | TokenWriter.DoneCount), 0xC1, lastRowCount);
                }
            }
        }

        private void SendResultSet(SqliteDataReader r, string sql, TokenWriter w)
        {
            DataTable schema = r.GetSchemaTable();
            List<object[]> rows = new List<object[]>();
            if (!fmtOnly)
                while (r.Read())
                {
                    object[] values = new object[r.FieldCount];
                    r.GetValues(values);
                    rows.Add(values);
                }
            lastRowCount = rows.Count;

            List<Column> cols = new List<Column>();
            for (int i = 0; i < r.FieldCount; i++)
            {
                string decl = true.Equals(schema.Rows[i]["IsExpression"]) ? "" : Convert.ToString(schema.Rows[i]["DataTypeName"]);
                Column c = TypeOf(decl, rows.Select(v => v[i]));
                c.Name = r.GetName(i);
                cols.Add(c);
            }

            string baseTable = null;
            Match m = Regex.Match(sql, @"^\s*SELECT\s+.+?\s+FROM\s+\[?(\w+)\]?\s*(WHERE\b.*)?$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (browse && m.Success)
            {
                baseTable = m.Groups[1].Value;
                MarkKeys(baseTable, cols);
            }
            w.ColMetadata(cols, baseTable);
            foreach (object[] row in rows)
                w.Row(cols, row);
        }

        /// <summary>
        /// A column's TDS type from its declared type, or, for an expression, from its values.
        /// </summary>
        private static Column TypeOf(string decl, IEnumerable<object> values)
        {
            Column c = new Column { Type = TdsType.NVarChar };
            string t = Regex.Replace(decl ?? "", @"\s*\(.*$", "").Trim().ToLowerInvariant();
            switch (t)
            {
                // smallint and tinyint go out as 4-byte IntN rather than the 2- and 1-byte widths
                // that SQL Server uses.
                case "int": case "integer": case "smallint": case "tinyint": c.Type = TdsType.IntN; c.Size = 4; break;
                case "bigint": c.Type = TdsType.IntN; c.Size = 8; break;
                case "bit": c.Type = TdsType.BitN; break;
                case "float": case "real": case "double": c.Type = TdsType.FltN; break;
                // The scale is the most decimal places found among the values, capped at 8 by
                // Decimals. For example, 1.5 and 2.125 give a scale of 3, and no rows give 0.
                case "decimal": case "numeric": c.Type = TdsType.DecimalN; c.Scale = (byte)values.Select(Decimals).DefaultIfEmpty(0).Max(); break;
                // money and smallmoney are sent as DecimalN with scale 4, not as SQL Server's
                // money types.
                case "money": case "smallmoney": c.Type = TdsType.DecimalN; c.Scale = 4; break;
                case "datetime": case "smalldatetime": case "date": case "datetime2": c.Type = TdsType.DateTimeN; break;
                case "":
                    List<object> present = values.Where(v => v != null && !(v is DBNull)).ToList();
                    c.Expression = true;
                    if (present.Count > 0 && present.All(v => v is long))
                    {
                        c.Type = TdsType.IntN;
                        c.Size = present.All(v => (long)v >= int.MinValue && (long)v <= int.MaxValue) ? 4 : 8;
                    }
                    else if (present.Count > 0 && present.All(v => v is long || v is double))
                        c.Type = TdsType.FltN;
                    break;
            }
            // Any value that TokenWriter.Fits rejects turns the whole column into NVarChar.
            if (!values.All(v => TokenWriter.Fits(c, v)))
                c.Type = TdsType.NVarChar;
            return c;
        }

        /// <summary>Decimal places of a value (the declared scale is not kept by SQLite's reader).</summary>
        private static int Decimals(object v)
        {
            string s = Convert.ToString(v is double d ? d.ToString("R", CultureInfo.InvariantCulture) : v, CultureInfo.InvariantCulture) ?? "";
            int dot = s.IndexOf('.');
            return dot < 0 || s.Contains('E') ? 0 : Math.Min(s.Length - dot - 1, 8);
        }

        private void MarkKeys(string table, List<Column> cols)
        {
            bool autoIncrement = false;
            using (SqliteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = "SELECT sql FROM sqlite_master WHERE type = 'table' AND name = $t COLLATE NOCASE";
                cmd.Parameters.AddWithValue("$t", table);
                autoIncrement = (Convert.ToString(cmd.ExecuteScalar()) ?? "").IndexOf("AUTOINCREMENT", StringComparison.OrdinalIgnoreCase) >= 0;
                cmd.CommandText = "SELECT name, \"notnull\", pk, type FROM pragma_table_info($t)";
                using (SqliteDataReader r = cmd.ExecuteReader())
                    while (r.Read())
                        foreach (Column c in cols.Where(c => string.Equals(c.Name, r.GetString(0), StringComparison.OrdinalIgnoreCase)))
                        {
                            c.Expression = false;
                            c.Nullable = r.GetInt64(1) == 0 && r.GetInt64(2) == 0;
                            c.Key = r.GetInt64(2) > 0;
                            c.Identity = c.Key && autoIncrement && r.GetString(3).Equals("INTEGER", StringComparison.OrdinalIgnoreCase);
                        }
            }
        }

        private void RefreshSysDatabases()
        {
            // Each *.db file becomes one row, with dbid numbered from 1 in file-name order. No
            // system databases are listed unless a file has that name.
            Run("CREATE TEMP TABLE IF NOT EXISTS sysdatabases (name nvarchar(128), dbid smallint, crdate datetime); DELETE FROM temp.sysdatabases");
            int dbid = 1;
            foreach (string f in Directory.GetFiles(dataDir, "*.db").OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
                using (SqliteCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "INSERT INTO temp.sysdatabases VALUES ($n, $i, $d)";
                    cmd.Parameters.AddWithValue("$n", Path.GetFileNameWithoutExtension(f));
                    cmd.Parameters.AddWithValue("$i", dbid++);
                    cmd.Parameters.AddWithValue("$d", File.GetCreationTime(f).ToString("yyyy-MM-dd HH:mm:ss"));
                    cmd.ExecuteNonQuery();
                }
        }

        private void RefreshSysObjects()
        {
            // sysobjects lists only tables, all with xtype 'U' and sqlite_master rowids as their
            // ids. sysindexes gets one indid 0 row per table, holding its exact COUNT(*).
            Run("CREATE TEMP TABLE IF NOT EXISTS sysobjects (id int, name nvarchar(128), xtype char(2)); DELETE FROM temp.sysobjects;"
                + "CREATE TEMP TABLE IF NOT EXISTS sysindexes (id int, indid smallint, rows int); DELETE FROM temp.sysindexes;"
                + "INSERT INTO temp.sysobjects SELECT rowid, name, 'U' FROM main.sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%'");
            List<Tuple<long, string>> tables = new List<Tuple<long, string>>();
            using (SqliteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = "SELECT id, name FROM temp.sysobjects";
                using (SqliteDataReader r = cmd.ExecuteReader())
                    while (r.Read()) tables.Add(Tuple.Create(r.GetInt64(0), r.GetString(1)));
            }
            foreach (Tuple<long, string> t in tables)
                Run(string.Format("INSERT INTO temp.sysindexes SELECT {0}, 0, COUNT(*) FROM main.\"{1}\"", t.Item1, t.Item2.Replace("\"", "\"\"")));
        }

        // ---- T-SQL into SQLite ----

        private string Rewrite(string text, out bool sysdb, out bool sysobj)
        {
            bool needSysdb = false, needSysobj = false;
            StringBuilder sb = new StringBuilder();
            foreach (Tuple<bool, string> part in Segments(text))
            {
                if (part.Item1) { sb.Append(part.Item2); continue; }
                string s = part.Item2;
                s = Regex.Replace(s, @"\bN$", "");
                s = Regex.Replace(s, @"\bmaster\.\.sysdatabases\b", mm => { needSysdb = true; return "temp.sysdatabases"; }, RegexOptions.IgnoreCase);
                s = Regex.Replace(s, @"\b(\w+)\.\.(\w+)\b", mm => Qualify(mm.Groups[1].Value, mm.Groups[2].Value));
                if (Regex.IsMatch(s, @"\bsys(objects|indexes)\b", RegexOptions.IgnoreCase)) needSysobj = true;
                // @@ROWCOUNT is written in as a literal when the statement is rewritten. It
                // therefore holds the count of the statement before the one that uses it.
                s = Regex.Replace(s, @"@@ROWCOUNT\b", lastRowCount.ToString(CultureInfo.InvariantCulture), RegexOptions.IgnoreCase);
                // Both @@IDENTITY and SCOPE_IDENTITY() become last_insert_rowid(), so the scope
                // distinction SQL Server makes between them is not kept.
                s = Regex.Replace(s, @"@@IDENTITY\b|\bSCOPE_IDENTITY\s*\(\s*\)", "last_insert_rowid()", RegexOptions.IgnoreCase);
                s = Regex.Replace(s, @"@@TRANCOUNT\b", inTransaction || pendingBegin ? "1" : "0", RegexOptions.IgnoreCase);
                s = Regex.Replace(s, @"@@SERVERNAME\b", "'" + Environment.MachineName + "'", RegexOptions.IgnoreCase);
                s = Regex.Replace(s, @"@@VERSION\b", "'Microsoft SQL Server stand-in (SQLite ' || sqlite_version() || ')'", RegexOptions.IgnoreCase);
                // GETDATE() becomes local time as text with whole seconds, whereas SQL Server's
                // datetime carries fractions of a second.
                s = Regex.Replace(s, @"\bGETDATE\s*\(\s*\)", "datetime('now','localtime')", RegexOptions.IgnoreCase);
                // Only the form int IDENTITY ... PRIMARY KEY is rewritten, so any other IDENTITY
                // column reaches SQLite unchanged.
                s = Regex.Replace(s, @"\bint\s+IDENTITY\s*(\(\s*\d+\s*,\s*\d+\s*\))?\s+(NOT\s+NULL\s+)?PRIMARY\s+KEY\b", "INTEGER PRIMARY KEY AUTOINCREMENT", RegexOptions.IgnoreCase);
                sb.Append(s);
            }
            string sql = sb.ToString();
            // TOP is handled only right after the leading SELECT, and LIMIT is appended at the end
            // of the text. For example, SELECT TOP 5 a FROM t becomes SELECT a FROM t LIMIT 5.
            Match top = Regex.Match(sql, @"^(\s*SELECT\s+)TOP\s*\(?\s*(\d+)\s*\)?\s", RegexOptions.IgnoreCase);
            if (top.Success)
                sql = top.Groups[1].Value + sql.Substring(top.Length) + " LIMIT " + top.Groups[2].Value;
            sysdb = needSysdb;
            sysobj = needSysobj;
            return sql;
        }

        /// <summary>db..table: the current database's table, or the table of an attached one.</summary>
        private string Qualify(string db, string table)
        {
            if (string.Equals(db, Database, StringComparison.OrdinalIgnoreCase))
                return table;
            if (!attached.Contains(db))
            {
                if (!Exists(dataDir, db))
                    throw new SqlError(208, string.Format("Invalid object name '{0}..{1}'.", db, table));
                using (SqliteCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = string.Format("ATTACH DATABASE $f AS \"{0}\"", db);
                    cmd.Parameters.AddWithValue("$f", FileOf(dataDir, db));
                    cmd.ExecuteNonQuery();
                }
                attached.Add(db);
            }
            return "\"" + db + "\"." + table;
        }

        /// <summary>The text cut into code (false) and quoted or commented parts (true).</summary>
        private static List<Tuple<bool, string>> Segments(string text)
        {
            List<Tuple<bool, string>> parts = new List<Tuple<bool, string>>();
            int start = 0, i = 0;
            while (i < text.Length)
            {
                int end = QuotedEnd(text, i);
                if (end < 0) { i++; continue; }
                if (i > start) parts.Add(Tuple.Create(false, text.Substring(start, i - start)));
                parts.Add(Tuple.Create(true, text.Substring(i, end - i)));
                start = i = end;
            }
            if (start < text.Length) parts.Add(Tuple.Create(false, text.Substring(start)));
            return parts;
        }

        /// <summary>Where the string, quoted name or comment that starts at i ends; -1 if none starts there.</summary>
        private static int QuotedEnd(string s, int i)
        {
            char c = s[i];
            if (c == '-' && i + 1 < s.Length && s[i + 1] == '-')
            {
                int nl = s.IndexOf('\n', i);
                return nl < 0 ? s.Length : nl;
            }
            if (c == '/' && i + 1 < s.Length && s[i + 1] == '*')
            {
                int e = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
                return e < 0 ? s.Length : e + 2;
            }
            char close = c == '\'' ? '\'' : c == '"' ? '"' : c == '[' ? ']' : '\0';
            if (close == '\0') return -1;
            int j = i + 1;
            while (j < s.Length)
            {
                if (s[j] == close)
                {
                    if (j + 1 < s.Length && s[j + 1] == close) { j += 2; continue; }
                    return j + 1;
                }
                j++;
            }
            return s.Length;
        }

        private static string FirstWord(string s)
        {
            Match m = Regex.Match(s, @"^\s*(\w+)");
            return m.Success ? m.Groups[1].Value : "";
        }

        public class Statement
        {
            public string Text;
            public int Line;
        }

        /// <summary>
        /// Splits a batch into statements as T-SQL does: at ';' and where a new statement's first
        /// keyword follows a complete one, outside parentheses, strings and comments.
        /// </summary>
        public static List<Statement> Split(string sql)
        {
            List<Statement> list = new List<Statement>();
            int depth = 0, start = 0, i = 0;
            string firstWord = null, previousWord = null;
            bool seenSet = false, seenValuesOrSelect = false;

            void Cut(int end)
            {
                List<Tuple<bool, string>> parts = Segments(sql.Substring(start, end - start));
                int firstCode = parts.FindIndex(p => !p.Item1 && p.Item2.Trim().Length > 0);
                if (firstCode >= 0)
                {
                    int lead = parts.Take(firstCode).Sum(p => p.Item2.Length) + parts[firstCode].Item2.Length - parts[firstCode].Item2.TrimStart().Length;
                    int line = 1 + sql.Take(start + lead).Count(ch => ch == '\n');
                    string code = string.Concat(parts.Select(p => p.Item1 && p.Item2.StartsWith("--") ? "" : p.Item2));
                    list.Add(new Statement { Text = code.Trim(), Line = line });
                }
                firstWord = previousWord = null;
                seenSet = seenValuesOrSelect = false;
            }

            while (i < sql.Length)
            {
                int end = QuotedEnd(sql, i);
                if (end >= 0) { i = end; continue; }
                char c = sql[i];
                if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (c == ';' && depth == 0) { Cut(i); start = i + 1; }
                else if ((char.IsLetter(c) || c == '_' || c == '@') && (i == 0 || !(char.IsLetterOrDigit(sql[i - 1]) || sql[i - 1] == '_' || sql[i - 1] == '@')))
                {
                    int j = i;
                    while (j < sql.Length && (char.IsLetterOrDigit(sql[j]) || sql[j] == '_' || sql[j] == '@')) j++;
                    string word = sql.Substring(i, j - i);
                    if (depth == 0)
                    {
                        if (firstWord != null && Starters.Contains(word) && !ContinuesStatement(firstWord, previousWord, word, seenSet, seenValuesOrSelect))
                        {
                            Cut(i);
                            start = i;
                        }
                        if (firstWord == null) firstWord = word;
                        else if (word.Equals("SET", StringComparison.OrdinalIgnoreCase)) seenSet = true;
                        else if (word.Equals("VALUES", StringComparison.OrdinalIgnoreCase) || word.Equals("SELECT", StringComparison.OrdinalIgnoreCase)) seenValuesOrSelect = true;
                        previousWord = word;
                    }
                    i = j;
                    continue;
                }
                i++;
            }
            Cut(sql.Length);
            return list;
        }

        private static bool ContinuesStatement(string first, string previous, string word, bool seenSet, bool seenValuesOrSelect)
        {
            string f = first.ToUpperInvariant(), p = (previous ?? "").ToUpperInvariant(), w = word.ToUpperInvariant();
            if (w == "SELECT" && (p == "UNION" || p == "ALL" || p == "EXCEPT" || p == "INTERSECT")) return true;
            if (w == "SELECT" && f == "INSERT" && !seenValuesOrSelect) return true;
            if (w == "SET" && f == "UPDATE" && !seenSet) return true;
            if (f == "CREATE" || f == "ALTER" || f == "DROP") return p == "CREATE" || p == "ALTER" || p == "DROP";
            return false;
        }

        /// <summary>Cuts a script at its GO lines.</summary>
        public static IEnumerable<string> SplitGo(string script)
        {
            return Regex.Split(script, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase).Where(b => b.Trim().Length > 0);
        }
    }

    /// <summary>An error with a SQL Server error number.</summary>
    public class SqlError : Exception
    {
        public int Number { get; private set; }

        public SqlError(int number, string message) : base(message) { Number = number; }

        public static SqlError From(SqliteException e)
        {
            // SQLite messages are matched by text and mapped to SQL Server error numbers. Anything
            // not recognised becomes 50000 with the SQLite message.
            string m = e.Message.Replace("SQLite Error " + e.SqliteErrorCode + ": ", "").Trim('\'', ' ', '.');
            Match x;
            if ((x = Regex.Match(m, @"no such table: (\S+)")).Success) return new SqlError(208, string.Format("Invalid object name '{0}'.", x.Groups[1].Value));
            if ((x = Regex.Match(m, @"no such column: (\S+)")).Success) return new SqlError(207, string.Format("Invalid column name '{0}'.", x.Groups[1].Value));
            if ((x = Regex.Match(m, @"near ""(.*?)"": syntax error")).Success) return new SqlError(102, string.Format("Incorrect syntax near '{0}'.", x.Groups[1].Value));
            if (m.Contains("syntax error") || m.Contains("incomplete input")) return new SqlError(102, "Incorrect syntax: " + m);
            if (m.Contains("UNIQUE constraint failed")) return new SqlError(2627, "Violation of PRIMARY KEY or UNIQUE constraint: " + m);
            if (m.Contains("NOT NULL constraint failed")) return new SqlError(515, "Cannot insert the value NULL: " + m);
            if (m.Contains("no such function")) return new SqlError(195, m);
            if (m.Contains("database is locked")) return new SqlError(1222, "Lock request time out period exceeded.");
            return new SqlError(50000, m);
        }
    }
}
