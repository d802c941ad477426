// Stand-in for SQL Server: runs the plain subset of T-SQL that the project's scripts and code use
// (CREATE TABLE with an INT IDENTITY key, CREATE PROCEDURE with IF ... BEGIN ... END blocks,
// SELECT, INSERT, UPDATE, DELETE, SET @x = ..., DECLARE, SCOPE_IDENTITY(), ISNUMERIC) over one
// SQLite database; statements need not be split by ';'.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    enum ColumnKind { Int, Float, Text }

    /// <summary>A result set (Columns set) or the count of rows a statement touched.</summary>
    class Result
    {
        public List<string> Columns;
        public List<ColumnKind> Kinds;
        public List<object[]> Rows = new List<object[]>();
        public long Count;
    }

    class TSqlEngine
    {
        static readonly string[] Starters = { "SELECT", "INSERT", "UPDATE", "DELETE", "SET", "IF", "ELSE", "BEGIN", "END", "DECLARE", "RETURN", "CREATE", "DROP" };

        class Statement
        {
            public List<string> Tokens;
            public List<Statement> Block;
            public Statement Then, Else;
        }

        class Procedure
        {
            public List<(string Name, string Default)> Parameters = new List<(string, string)>();
            public List<Statement> Body;
        }

        readonly SqliteConnection _db;
        /// <summary>
        /// Procedures live only in this dictionary and not in the SQLite file, so after a restart
        /// they exist only if their scripts run again; SQL Server keeps them in the database.
        /// </summary>
        readonly Dictionary<string, Procedure> _procedures = new Dictionary<string, Procedure>(StringComparer.OrdinalIgnoreCase);

        public TSqlEngine(string file)
        {
            _db = new SqliteConnection("Data Source=" + file);
            _db.Open();
            _db.CreateFunction("ISNUMERIC", (object v) => v is long || v is double
                || double.TryParse(v as string, NumberStyles.Any, CultureInfo.InvariantCulture, out _) ? 1 : 0);
        }

        public void RunScript(string script)
        {
            foreach (string batch in Regex.Split(script, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
            {
                List<string> tokens = Tokenize(batch);
                if (tokens.Count > 2 && tokens[0].ToUpper() == "CREATE" && tokens[1].ToUpper().StartsWith("PROC"))
                    DefineProcedure(tokens);
                else
                    RunBatch(batch, new Dictionary<string, object>());
            }
        }

        public List<Result> RunBatch(string sql, Dictionary<string, object> variables)
        {
            List<string> tokens = Tokenize(sql);
            int i = 0;
            List<Result> results = new List<Result>();
            lock (_db)
                foreach (Statement s in ParseBlock(tokens, ref i, false))
                    Execute(s, variables, results);
            return results;
        }

        /// <summary>Runs a procedure; OUTPUT parameters are read back from variables.</summary>
        public List<Result> CallProcedure(string name, Dictionary<string, object> variables)
        {
            Procedure procedure;
            if (!_procedures.TryGetValue(Regex.Replace(name, @"^(\[?dbo\]?\.)", "", RegexOptions.IgnoreCase), out procedure))
                throw new InvalidOperationException("Could not find stored procedure '" + name + "'.");
            List<Result> results = new List<Result>();
            lock (_db)
            {
                // A parameter that was neither passed nor given a default becomes null here, where
                // SQL Server refuses the call because the parameter was not supplied.
                foreach (var p in procedure.Parameters.Where(p => !variables.ContainsKey(p.Name)))
                    variables[p.Name] = p.Default == null ? null : Scalar("SELECT " + p.Default, variables);
                foreach (Statement s in procedure.Body)
                    Execute(s, variables, results);
            }
            return results;
        }

        void DefineProcedure(List<string> tokens)
        {
            Procedure procedure = new Procedure();
            int i = 2, depth = 0;
            string name = Regex.Replace(tokens[i++], @"^(\[?dbo\]?\.)", "", RegexOptions.IgnoreCase);
            for (string defaultValue = null; tokens[i].ToUpper() != "AS" || depth > 0; i++)
            {
                string k = tokens[i].ToUpper();
                depth += k == "(" ? 1 : k == ")" ? -1 : 0;
                if (depth == 0 && (k == "," || k == "OUTPUT" || k == "OUT"))
                    defaultValue = null;
                else if (depth == 0 && k == "=")
                    defaultValue = "";
                else if (defaultValue != null)
                    procedure.Parameters[procedure.Parameters.Count - 1] = (procedure.Parameters.Last().Name, defaultValue += " " + tokens[i]);
                else if (k.StartsWith("@"))
                    procedure.Parameters.Add((tokens[i], null));
            }
            i++;
            procedure.Body = ParseBlock(tokens, ref i, false);
            _procedures[name] = procedure;
        }

        static List<Statement> ParseBlock(List<string> t, ref int i, bool untilEnd)
        {
            List<Statement> block = new List<Statement>();
            while (i < t.Count)
            {
                if (t[i] == ";") { i++; continue; }
                if (t[i].ToUpper() == "END")
                {
                    i++;
                    if (untilEnd)
                        return block;
                    throw new InvalidOperationException("Incorrect syntax near 'END'.");
                }
                block.Add(ParseStatement(t, ref i));
            }
            if (untilEnd)
                throw new InvalidOperationException("BEGIN without END.");
            return block;
        }

        static Statement ParseStatement(List<string> t, ref int i)
        {
            string head = t[i].ToUpper();
            if (head == "BEGIN")
            {
                i++;
                return new Statement { Block = ParseBlock(t, ref i, true) };
            }
            if (head == "IF")
            {
                i++;
                Statement s = new Statement { Tokens = Collect(t, ref i, true) };
                s.Then = ParseStatement(t, ref i);
                if (i < t.Count && t[i].ToUpper() == "ELSE")
                {
                    i++;
                    s.Else = ParseStatement(t, ref i);
                }
                return s;
            }
            return new Statement { Tokens = Collect(t, ref i, false) };
        }

        /// <summary>
        /// The tokens up to the next statement: a ';' or a starting keyword outside brackets, but
        /// not the SELECT of INSERT ... SELECT or UNION SELECT, the SET of UPDATE, or a CASE's ELSE and END.
        /// </summary>
        static List<string> Collect(List<string> t, ref int i, bool condition)
        {
            List<string> tokens = new List<string>();
            int depth = 0, cases = 0;
            string head = condition ? "IF" : t[i].ToUpper();
            bool values = false, set = false;
            for (; i < t.Count; i++)
            {
                string k = t[i].ToUpper();
                if (depth == 0 && tokens.Count > 0)
                {
                    if (k == ";")
                        break;
                    bool split = Starters.Contains(k)
                        && !(k == "SELECT" && (head == "INSERT" && !values || new[] { "UNION", "ALL", "EXCEPT", "INTERSECT" }.Contains(tokens.Last().ToUpper())))
                        && !(k == "SET" && head == "UPDATE" && !set)
                        && !((k == "END" || k == "ELSE") && cases > 0);
                    if (split)
                        break;
                }
                depth += k == "(" ? 1 : k == ")" ? -1 : 0;
                cases += k == "CASE" ? 1 : k == "END" && cases > 0 ? -1 : 0;
                values |= k == "VALUES";
                set |= k == "SET";
                tokens.Add(t[i]);
            }
            return tokens;
        }

        void Execute(Statement s, Dictionary<string, object> variables, List<Result> results)
        {
            if (s.Block != null)
            {
                foreach (Statement inner in s.Block)
                    Execute(inner, variables, results);
                return;
            }
            if (s.Then != null)
            {
                if (Convert.ToInt64(Scalar("SELECT CASE WHEN " + Join(s.Tokens) + " THEN 1 ELSE 0 END", variables)) == 1)
                    Execute(s.Then, variables, results);
                else if (s.Else != null)
                    Execute(s.Else, variables, results);
                return;
            }
            List<string> t = s.Tokens;
            string head = t[0].ToUpper();
            if (head == "SET" || head == "DECLARE")
            {
                // SET @x = expression; DECLARE @x type [= expression]; other SET options are ignored.
                if (t.Count > 1 && t[1].StartsWith("@"))
                {
                    int equals = t.IndexOf("=");
                    variables[t[1]] = equals < 0 ? null : Scalar("SELECT " + Join(t.Skip(equals + 1)), variables);
                }
                return;
            }
            // RETURN ends only this one statement: later statements of the procedure or batch
            // still run and any return value is dropped, while in SQL Server RETURN leaves the
            // procedure at once.
            if (head == "RETURN")
                return;
            // Every other statement goes to SQLite with only the rewrites in Query, so T-SQL that
            // SQLite lacks, such as EXEC, PRINT, TOP or GETDATE(), fails here though SQL Server
            // runs it.
            results.Add(Query(Join(t), variables));
        }

        object Scalar(string sql, Dictionary<string, object> variables)
        {
            Result result = Query(sql, variables);
            return result.Rows.Count == 0 ? null : result.Rows[0][0];
        }

        Result Query(string sql, Dictionary<string, object> variables)
        {
            // last_insert_rowid() belongs to the one shared connection, so it gives the last
            // insert of any session or procedure, and 0 before any insert, where SCOPE_IDENTITY()
            // keeps to the session and scope and gives NULL.
            sql = Regex.Replace(sql, @"\bSCOPE_IDENTITY\s*\(\s*\)", "last_insert_rowid()", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bINT\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)(\s*(NOT\s+NULL|PRIMARY\s+KEY))*", "INTEGER PRIMARY KEY AUTOINCREMENT", RegexOptions.IgnoreCase);
            // Creating a table that already exists is skipped silently, unlike SQL Server, which
            // raises an error.
            sql = Regex.Replace(sql, @"^CREATE\s+TABLE\b", "CREATE TABLE IF NOT EXISTS", RegexOptions.IgnoreCase);
            using (SqliteCommand command = new SqliteCommand(sql, _db))
            {
                foreach (var v in variables)
                    if (Regex.IsMatch(sql, Regex.Escape(v.Key) + @"\b", RegexOptions.IgnoreCase))
                        command.Parameters.AddWithValue(v.Key.ToLowerInvariant(), ToSqlite(v.Value));
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    Result result = new Result();
                    if (reader.FieldCount == 0)
                    {
                        result.Count = reader.RecordsAffected;
                        return result;
                    }
                    result.Columns = Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToList();
                    List<string> declared = Enumerable.Range(0, reader.FieldCount).Select(c => DeclaredType(reader, c)).ToList();
                    while (reader.Read())
                    {
                        object[] row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        result.Rows.Add(row.Select(v => v is DBNull ? null : v).ToArray());
                    }
                    result.Count = result.Rows.Count;
                    result.Kinds = Enumerable.Range(0, reader.FieldCount).Select(c => Kind(declared[c], result.Rows.Select(r => r[c]).Where(v => v != null).ToList())).ToList();
                    return result;
                }
            }
        }

        static string DeclaredType(SqliteDataReader reader, int column)
        {
            try { return reader.GetDataTypeName(column); }
            catch (InvalidOperationException) { return ""; }
        }

        static ColumnKind Kind(string declared, List<object> values)
        {
            if (values.Count == 0)
                return Regex.IsMatch(declared, "INT", RegexOptions.IgnoreCase) ? ColumnKind.Int
                    : Regex.IsMatch(declared, "FLOA|REAL|DOUB", RegexOptions.IgnoreCase) ? ColumnKind.Float : ColumnKind.Text;
            // Kinds come from the values returned, so a column holding 1 and 2.5 is Float and one
            // holding 1 and 'a' is Text; SQL Server reports each column's declared type.
            return values.All(v => v is long) ? ColumnKind.Int : values.All(v => v is long || v is double) ? ColumnKind.Float : ColumnKind.Text;
        }

        static object ToSqlite(object value)
        {
            switch (value)
            {
                case null: return DBNull.Value;
                // Dates are stored as text to the whole second, dropping the milliseconds that SQL
                // Server datetime keeps, and they come back as text.
                case DateTime d: return d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                case bool b: return b ? 1 : 0;
                default: return value;
            }
        }

        static string Join(IEnumerable<string> tokens) => string.Join(" ", tokens);

        /// <summary>
        /// Words (with @, #, $ and dots), 'strings' (N'…' loses its N), [names], numbers, runs of
        /// comparison operators and single punctuation; comments are dropped.
        /// </summary>
        static List<string> Tokenize(string sql)
        {
            List<string> tokens = new List<string>();
            for (int i = 0; i < sql.Length;)
            {
                char c = sql[i];
                int start = i;
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-') { while (i < sql.Length && sql[i] != '\n') i++; continue; }
                if (c == '/' && i + 1 < sql.Length && sql[i + 1] == '*') { i = sql.IndexOf("*/", i + 2) + 2; if (i < 2) break; continue; }
                if ((c == 'N' || c == 'n') && i + 1 < sql.Length && sql[i + 1] == '\'') { start = ++i; c = '\''; }
                if (c == '\'')
                {
                    for (i++; i < sql.Length; i++)
                        if (sql[i] == '\'' && (++i >= sql.Length || sql[i] != '\''))
                            break;
                    tokens.Add(sql.Substring(start, i - start));
                    continue;
                }
                if (c == '[') { i = sql.IndexOf(']', i) + 1; tokens.Add(sql.Substring(start, i - start)); continue; }
                if (char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#' || c == '$' || c == '.')
                {
                    while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || "_@#$.".IndexOf(sql[i]) >= 0)) i++;
                    // Variables are matched without regard to case, as SQL Server does.
                    tokens.Add(c == '@' ? sql.Substring(start, i - start).ToLowerInvariant() : sql.Substring(start, i - start));
                    continue;
                }
                if ("<>=!".IndexOf(c) >= 0)
                {
                    while (i < sql.Length && "<>=!".IndexOf(sql[i]) >= 0) i++;
                    tokens.Add(sql.Substring(start, i - start));
                    continue;
                }
                tokens.Add(c.ToString());
                i++;
            }
            return tokens;
        }
    }
}
