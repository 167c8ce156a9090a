// Stands in for the product's SQL Server database: a SQLite file rebuilt at each start from sql/ (schema, seed, procedures).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace JALRANO.Server
{
    /// <summary>One result set: its rows, each a column name to value map (in column order).</summary>
    public class Rows : List<Dictionary<string, object>> { }

    public class Database : IDisposable
    {
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss";
        private readonly SqliteConnection connection;
        private readonly string sqlFolder;

        /// <summary>
        /// Deletes <paramref name="file"/>, then runs on a new database sql/schema.sql, each table or view of sql/tables/, sql/seed.sql,
        /// each part's sql/NNN_Part.sql (its settings, menu rows and seed rows) in order, and last sql/menus.sql (menu words and user menus).
        /// </summary>
        public Database(string file, string sqlFolder)
        {
            this.sqlFolder = sqlFolder;
            if (File.Exists(file)) File.Delete(file);
            connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = file, Pooling = false }.ToString());
            connection.Open();
            // SQLite then names an un-aliased column by the query's text (t2.qty), which Query names as SQL Server does (qty).
            Execute("pragma short_column_names = 0");
            RegisterFunctions();
            Execute(File.ReadAllText(Path.Combine(sqlFolder, "schema.sql")));
            // The parts' tables and views: one file an object, whichever parts use it (a view may name a table made after it).
            var tables = Path.Combine(sqlFolder, "tables");
            if (Directory.Exists(tables))
                foreach (var table in Directory.GetFiles(tables, "*.sql").OrderBy(f => f, StringComparer.Ordinal)) Execute(File.ReadAllText(table));
            Execute(File.ReadAllText(Path.Combine(sqlFolder, "seed.sql")));
            foreach (var part in Directory.GetFiles(sqlFolder).Where(f => Regex.IsMatch(Path.GetFileName(f), @"^\d{3}_\w+\.sql$")).OrderBy(f => f, StringComparer.Ordinal))
                Execute(File.ReadAllText(part));
            Execute(File.ReadAllText(Path.Combine(sqlFolder, "menus.sql")));
            // Session ids of a new run start at a random height, so a session id kept by a client from an earlier run is unknown.
            Execute("insert into sqlite_sequence(name, seq) values ('SYS_Session', @start)",
                new Dictionary<string, object> { ["@start"] = Random.Shared.Next(1, 100000) * 1000 });
        }

        /// <summary>The T-SQL functions the client's statements call, as SQLite functions (the rest of the rewrite is in TSql).</summary>
        private void RegisterFunctions()
        {
            connection.CreateFunction("getdate", () => DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture));
            connection.CreateFunction("newid", () => Guid.NewGuid().ToString());
            connection.CreateFunction("datediff", (string unit, string from, string to) => DateDiff(unit, from, to));
            // format(date, 'yyyy-MM-dd'): a date as .NET formats it, as SQL Server's format does.
            connection.CreateFunction("format", (string value, string format) =>
                DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date.ToString(format, CultureInfo.InvariantCulture) : value);
            // A function file sql/FN_X.sql is a scalar function (the first column of its first row) wherever a value stands.
            foreach (var file in Directory.GetFiles(sqlFolder, "FN_*.sql"))
            {
                var name = Path.GetFileNameWithoutExtension(file);
                connection.CreateFunction(name, (object[] arguments) =>
                {
                    var row = RunProcedure(name, arguments.Select(a => new KeyValuePair<string, object>(null, a)).ToList()).FirstOrDefault()?.FirstOrDefault();
                    return row?.Values.FirstOrDefault();
                });
            }
        }

        /// <summary>
        /// A function file after `from` or `join` is a table function: `FN_X(args)` (arguments literals, numbers or parameters of the call,
        /// or queries, whose values they are) becomes a temporary table holding the rows of sql/FN_X.sql run with those arguments.
        /// </summary>
        private string ExpandTableFunctions(string sql, IDictionary<string, object> parameters)
        {
            var call = new Regex(@"\b(from|join)\s+\[?(FN_\w+)\]?\s*\(((?>[^()]+|\((?<d>)|\)(?<-d>))*)\)", RegexOptions.IgnoreCase);
            return call.Replace(sql, m =>
            {
                if (!File.Exists(Path.Combine(sqlFolder, m.Groups[2].Value + ".sql"))) return m.Value;
                var arguments = m.Groups[3].Value.Contains('(') ? Rows("select " + m.Groups[3].Value, parameters).First().Values
                    .Select(v => new KeyValuePair<string, object>(null, v)).ToList() : (TSql.ParseExec("exec " + m.Groups[2].Value + " " + m.Groups[3].Value, parameters)
                    ?? throw new InvalidOperationException("Cannot read the arguments of " + m.Value)).Arguments;
                var body = ProcedureText(m.Groups[2].Value, arguments, out var values);
                var table = "temp.fn" + Guid.NewGuid().ToString("N");
                using (var create = Command("create table " + table + " as " + body, values)) create.ExecuteNonQuery();
                return m.Groups[1].Value + " " + table;
            });
        }

        private static long? DateDiff(string unit, string from, string to)
        {
            if (!DateTime.TryParse(from, CultureInfo.InvariantCulture, DateTimeStyles.None, out var a)
                || !DateTime.TryParse(to, CultureInfo.InvariantCulture, DateTimeStyles.None, out var b)) return null;
            switch (unit.ToLowerInvariant())
            {
                case "second": case "ss": case "s": return (long)(b - a).TotalSeconds;
                case "minute": case "mi": case "n": return (long)(b - a).TotalMinutes;
                case "hour": case "hh": return (long)(b - a).TotalHours;
                case "day": case "dd": case "d": return (long)(b.Date - a.Date).TotalDays;
                case "month": case "mm": case "m": return (b.Year - a.Year) * 12 + b.Month - a.Month;
                case "year": case "yy": case "yyyy": return b.Year - a.Year;
                default: throw new NotSupportedException("datediff unit " + unit);
            }
        }

        /// <summary>Runs statements; answers the number of rows they changed.</summary>
        public int Execute(string sql, IDictionary<string, object> parameters = null)
        {
            lock (connection)
            {
                using var command = Command(sql, parameters);
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>Runs statements in one transaction (all or none); answers the number of rows they changed.</summary>
        public int ExecuteInTransaction(string sql, IDictionary<string, object> parameters = null)
        {
            lock (connection)
            {
                using var transaction = connection.BeginTransaction();
                using var command = Command(sql, parameters);
                command.Transaction = transaction;
                var changed = command.ExecuteNonQuery();
                transaction.Commit();
                return changed;
            }
        }

        /// <summary>Runs statements; answers every result set, in order.</summary>
        public List<Rows> Query(string sql, IDictionary<string, object> parameters = null)
        {
            lock (connection)
            {
                using var command = Command(sql, parameters);
                using var reader = command.ExecuteReader();
                var sets = new List<Rows>();
                do
                {
                    if (reader.FieldCount == 0) continue;
                    var rows = new Rows();
                    while (reader.Read())
                    {
                        var row = new Dictionary<string, object>();
                        for (int i = 0; i < reader.FieldCount; i++)
                            row[ColumnName(reader.GetName(i))] = Value(reader, i);
                        rows.Add(row);
                    }
                    sets.Add(rows);
                } while (reader.NextResult());
                return sets;
            }
        }

        /// <summary>The first result set (empty if none).</summary>
        public Rows Rows(string sql, IDictionary<string, object> parameters = null)
        {
            return Query(sql, parameters).FirstOrDefault() ?? new Rows();
        }

        /// <summary>The first column of the first row, or null.</summary>
        public object Scalar(string sql, IDictionary<string, object> parameters = null)
        {
            var row = Rows(sql, parameters).FirstOrDefault();
            return row == null ? null : row.Values.First();
        }

        /// <summary>A column as SQL Server names it: an un-aliased column as the query writes it, without its table (t2.[qty]: qty).</summary>
        private static string ColumnName(string name)
        {
            var written = Regex.Match(name, @"^(?:[\[""`]?\w+[\]""`]?\s*\.\s*)*[\[""`]?(\w+)[\]""`]?$");
            return written.Success ? written.Groups[1].Value : name;
        }

        /// <summary>A value as SQL Server would type it: bit columns are bool, whole numbers that fit are int.</summary>
        private static object Value(SqliteDataReader reader, int i)
        {
            if (reader.IsDBNull(i)) return null;
            var value = reader.GetValue(i);
            var declared = reader.GetDataTypeName(i).ToUpperInvariant();
            if (value is long l)
            {
                if (declared == "BIT" || declared == "BOOLEAN") return l != 0;
                if (l >= int.MinValue && l <= int.MaxValue) return (int)l;
            }
            return value;
        }

        private SqliteCommand Command(string sql, IDictionary<string, object> parameters)
        {
            sql = ExpandTableFunctions(sql, parameters);
            var command = connection.CreateCommand();
            command.CommandText = sql;
            if (parameters == null) return command;
            // As in SQL Server, a parameter matches its name in any case, and the caller may leave out the '@'.
            var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (var item in parameters) values[item.Key.StartsWith("@") ? item.Key : "@" + item.Key] = item.Value;
            foreach (var name in Regex.Matches(sql, @"@\w+").Select(m => m.Value).Distinct())
                if (values.TryGetValue(name, out var value)) command.Parameters.AddWithValue(name, ToSqlite(value));
            return command;
        }

        private static object ToSqlite(object value)
        {
            switch (value)
            {
                case null: return DBNull.Value;
                case bool b: return b ? 1 : 0;
                case DateTime d: return d.ToString(DateFormat, CultureInfo.InvariantCulture);
                case Guid g: return g.ToString();
                // A date in the client's short form (12/14/2026, 2026/12/14) compares with the tables' dates, as SQL Server converts it.
                case string text when Regex.IsMatch(text, @"^(\d{1,2}/\d{1,2}/\d{4}|\d{4}/\d{1,2}/\d{1,2})$")
                    && DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date): return date.ToString("yyyy-MM-dd");
                // So is its date and time (12/18/2026 10:45:00).
                case string text when Regex.IsMatch(text, @"^\d{1,2}/\d{1,2}/\d{4} \d{1,2}:\d{2}:\d{2}$")
                    && DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out var time): return time.ToString(DateFormat, CultureInfo.InvariantCulture);
                default: return value;
            }
        }

        /// <summary>
        /// Runs sql/&lt;name&gt;.sql. Its first line names its parameters in order: "-- SP_X @A, @B".
        /// <paramref name="arguments"/> holds (name or null, value): a positional argument takes the name of its place.
        /// Result sets without rows at the end are not answered: SQLite has no IF, and a T-SQL procedure selects them only in the
        /// branch that has rows (e.g. one table for an error, two with the new number); a procedure whose file has a line
        /// `-- answer every result set` answers them all, as one that selects each in every branch.
        /// A line `-- return if any rows` ends a part, as T-SQL's `if exists (...) begin select ...; return end`: when a result set
        /// of the part has rows, the procedure answers the part's result sets and stops; else the next part runs.
        /// </summary>
        public List<Rows> RunProcedure(string name, IList<KeyValuePair<string, object>> arguments)
        {
            var text = ProcedureText(name, arguments, out var parameters);
            var parts = Regex.Split(text, @"^--\s*return if any rows\s*$", RegexOptions.Multiline);
            for (int i = 0; i < parts.Length - 1; i++)
            {
                var answered = Query(parts[i], parameters);
                if (answered.Any(rows => rows.Count > 0)) return answered;
            }
            var sets = Query(parts[^1], parameters);
            if (!Regex.IsMatch(text, @"^--\s*answer every result set\s*$", RegexOptions.Multiline))
                while (sets.Count > 1 && sets[sets.Count - 1].Count == 0) sets.RemoveAt(sets.Count - 1);
            return sets;
        }

        /// <summary>The text of sql/&lt;name&gt;.sql and the values of its parameters for these arguments.</summary>
        private string ProcedureText(string name, IList<KeyValuePair<string, object>> arguments, out Dictionary<string, object> parameters)
        {
            var file = Path.Combine(sqlFolder, name + ".sql");
            if (!File.Exists(file)) throw new InvalidOperationException("No procedure " + name + " (sql/" + name + ".sql)");
            var text = File.ReadAllText(file);
            // A procedure that does what another does names it on its first line: "-- SP_X = SP_Y".
            var same = Regex.Match(text, @"^--\s*\w+\s*=\s*(\w+)");
            if (same.Success) return ProcedureText(same.Groups[1].Value, arguments, out parameters);
            var header = text.Split('\n')[0];
            var names = Regex.Matches(header, @"@\w+").Select(m => m.Value).ToList();
            parameters = names.ToDictionary(n => n, n => (object)null, StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < arguments.Count; i++)
            {
                var key = arguments[i].Key ?? (i < names.Count ? names[i] : throw new InvalidOperationException(name + ": too many arguments"));
                if (!parameters.ContainsKey(key)) throw new InvalidOperationException(name + ": no parameter " + key);
                parameters[key] = arguments[i].Value;
            }
            return text;
        }

        public void Dispose()
        {
            connection.Dispose();
        }
    }
}
