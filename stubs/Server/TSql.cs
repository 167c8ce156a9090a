// Stands in for SQL Server's dialect: rewrites the T-SQL the client sends into SQLite.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace JALRANO.Server
{
    /// <summary>
    /// The rewrite, applied outside string literals only:
    /// <list type="bullet">
    /// <item>`[dbo].` and `dbo.` are dropped; `with(nolock)` is dropped; `N'..'` becomes `'..'`; `[FN_X]` loses its brackets;</item>
    /// <item>`isnull(` becomes `ifnull(`; `datediff(unit,` becomes `datediff('unit',` (a SQLite function of Database);</item>
    /// <item>`convert(type, x)` becomes `cast(x as type)`;</item>
    /// <item>`select [distinct] top n ...` becomes `select [distinct] ... limit n` (the limit closes that select);</item>
    /// <item>`+` next to a string literal becomes `||`;</item>
    /// <item>`getdate() - n` (days) becomes `datetime(getdate(), '-n days')`; `delete T where` becomes `delete from T where`;</item>
    /// <item>`if [not] exists (query) insert into T (cols) values (vals)` becomes `insert into T (cols) select vals where [not] exists (query)`;</item>
    /// <item>`merge T a using (source) u on cond when matched then update set x when not matched then insert (cols) values (vals)` becomes
    /// `update T as a set x from (source) as u where cond; insert into T (cols) select vals from (source) as u where not exists (select 1 from T as a where cond)`;</item>
    /// <item>`insert T (` becomes `insert into T (`; `< =` and `> =` lose their space; a quoted number after `<`, `>`, `<=`, `>=` loses its quotes;</item>
    /// <item>`getdate()`, `newid()`, `datediff` and `format` stay: Database registers them as SQLite functions.</item>
    /// </list>
    /// A batch with T-SQL's control flow (`declare`, `begin ... end`, `return`) is read by <see cref="ParseBatch"/> into statements that
    /// the server runs one by one: a variable becomes a parameter of the statements after it, `if` runs the branch its condition picks.
    /// A statement `exec [dbo].[SP_X] a, @b, @c = 'x'` is not rewritten: <see cref="ParseExec"/> reads it and the server runs sql/SP_X.sql;
    /// in a batch, <see cref="SplitBatch"/> gives each statement on its own.
    /// </summary>
    public static class TSql
    {
        private const RegexOptions I = RegexOptions.IgnoreCase;

        public static string ToSqlite(string sql)
        {
            if (string.IsNullOrEmpty(sql)) return sql;
            // Pieces outside literals get the word rewrites; literals lose a leading N.
            var parts = Split(sql);
            var text = new StringBuilder();
            for (int i = 0; i < parts.Count; i++)
            {
                var (isLiteral, piece) = parts[i];
                if (isLiteral)
                {
                    // A number compared by order is a number, as SQL Server converts it.
                    if (i > 0 && Regex.IsMatch(piece, @"^'-?\d+(\.\d+)?'$") && Regex.IsMatch(parts[i - 1].Item2, @"[<>]\s*=?\s*$")) piece = piece.Trim('\'');
                    text.Append(piece);
                    continue;
                }
                if (i + 1 < parts.Count && Regex.IsMatch(piece, @"(^|[^\w@#])N$")) piece = piece.Substring(0, piece.Length - 1);
                piece = Regex.Replace(piece, @"\[dbo\]\s*\.\s*|\bdbo\.", "", I);
                piece = Regex.Replace(piece, @"\bwith\s*\(\s*nolock\s*\)", "", I);
                piece = Regex.Replace(piece, @"\[(FN_\w+)\]", "$1", I);
                piece = Regex.Replace(piece, @"\bisnull\s*\(", "ifnull(", I);
                piece = Regex.Replace(piece, @"\bdatediff\s*\(\s*(\w+)\s*,", "datediff('$1',", I);
                piece = Regex.Replace(piece, @"\bgetdate\s*\(\s*\)\s*([-+])\s*(\d+)\b", "datetime(getdate(), '$1$2 days')", I);
                piece = Regex.Replace(piece, @"\b(delete)\s+(?!from\b)([\w\[\]]+)\s+(where)\b", "$1 from $2 $3", I);
                piece = Regex.Replace(piece, @"\binsert\s+(?!into\b)(?=[\w\[])", "insert into ", I);
                piece = Regex.Replace(piece, @"([<>])\s+=", "$1=");
                if (i > 0) piece = Regex.Replace(piece, @"^(\s*)\+", "$1||");
                if (i + 1 < parts.Count) piece = Regex.Replace(piece, @"\+(\s*N?)$", "||$1");
                text.Append(piece);
            }
            sql = text.ToString();
            sql = RewriteConvert(sql);
            sql = RewriteTop(sql);
            sql = RewriteIfExists(sql);
            sql = RewriteMerge(sql);
            return sql;
        }

        private static string RewriteMerge(string sql)
        {
            var matches = Regex.Matches(sql, @"\bmerge\s+(into\s+)?([\w\[\]]+)\s+(as\s+)?(\w+)\s+using\s*\(", I).Cast<Match>().Reverse();
            foreach (var m in matches)
            {
                if (InLiteral(sql, m.Index)) continue;
                int close = ExpressionEnd(sql, m.Index + m.Length);
                var clauses = Regex.Match(sql.Substring(close + 1), @"^\s*(as\s+)?(\w+)\s+on\s+(.+?)\s+when\s+matched\s+then\s+update\s+set\s+(.+?)\s+"
                    + @"when\s+not\s+matched(\s+by\s+target)?\s+then\s+insert\s*(\([^)]*\))\s*values\s*\(", I | RegexOptions.Singleline);
                if (!clauses.Success) continue;
                int valuesStart = close + 1 + clauses.Length, valuesEnd = ExpressionEnd(sql, valuesStart);
                string table = m.Groups[2].Value, target = table + " as " + m.Groups[4].Value, on = clauses.Groups[3].Value;
                string source = "(" + sql.Substring(m.Index + m.Length, close - m.Index - m.Length) + ") as " + clauses.Groups[2].Value;
                sql = sql.Substring(0, m.Index) + "update " + target + " set " + clauses.Groups[4].Value + " from " + source + " where " + on + "; insert into "
                    + table + " " + clauses.Groups[6].Value + " select " + sql.Substring(valuesStart, valuesEnd - valuesStart) + " from " + source
                    + " where not exists (select 1 from " + target + " where " + on + ")" + sql.Substring(valuesEnd + 1);
            }
            return sql;
        }

        /// <summary>
        /// The statements of a batch: it is cut at each `;` and before each `insert`, `update`, `delete` or `exec` that starts a
        /// statement (T-SQL needs no `;` between statements), outside literals and parentheses.
        /// </summary>
        public static List<string> SplitBatch(string sql)
        {
            var statements = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'') { i = LiteralEnd(sql, i) - 1; continue; }
                if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (depth == 0 && (c == ';' || (char.IsLetter(c) && (i == 0 || !char.IsLetterOrDigit(sql[i - 1]) && sql[i - 1] != '_' && sql[i - 1] != '@')
                    && Regex.IsMatch(sql.Substring(i), @"^(insert|update|delete|exec|execute)\b", I) && sql.Substring(start, i - start).Trim().Length > 0)))
                {
                    statements.Add(sql.Substring(start, i - start));
                    start = c == ';' ? i + 1 : i;
                }
            }
            statements.Add(sql.Substring(start));
            return statements.Where(s => s.Trim().Length > 0).ToList();
        }

        private static string RewriteIfExists(string sql)
        {
            var matches = Regex.Matches(sql, @"\bif\s+(not\s+)?exists\s*\(", I).Cast<Match>().Reverse();
            foreach (var m in matches)
            {
                if (InLiteral(sql, m.Index)) continue;
                int close = ExpressionEnd(sql, m.Index + m.Length);
                var insert = Regex.Match(sql.Substring(close + 1), @"^\s*(insert\s+into\s+[\w\[\]\.]+\s*\([^)]*\))\s*values\s*\(", I);
                if (!insert.Success) continue;
                int valuesStart = close + 1 + insert.Length, valuesEnd = ExpressionEnd(sql, valuesStart);
                sql = sql.Substring(0, m.Index) + insert.Groups[1].Value + " select " + sql.Substring(valuesStart, valuesEnd - valuesStart)
                    + " where " + m.Groups[1].Value + "exists (" + sql.Substring(m.Index + m.Length, close - m.Index - m.Length) + ")" + sql.Substring(valuesEnd + 1);
            }
            return sql;
        }

        /// <summary>Splits into (isLiteral, text) pieces; a literal keeps its quotes ('' inside stays).</summary>
        private static List<(bool, string)> Split(string sql)
        {
            var parts = new List<(bool, string)>();
            int start = 0, i = 0;
            while (i < sql.Length)
            {
                if (sql[i] != '\'') { i++; continue; }
                if (i > start) parts.Add((false, sql.Substring(start, i - start)));
                int end = LiteralEnd(sql, i);
                parts.Add((true, sql.Substring(i, end - i)));
                start = i = end;
            }
            if (start < sql.Length) parts.Add((false, sql.Substring(start)));
            return parts;
        }

        /// <summary>The index after the literal that starts at <paramref name="quote"/>.</summary>
        private static int LiteralEnd(string sql, int quote)
        {
            int i = quote + 1;
            while (i < sql.Length)
            {
                if (sql[i] == '\'')
                {
                    if (i + 1 < sql.Length && sql[i + 1] == '\'') { i += 2; continue; }
                    return i + 1;
                }
                i++;
            }
            return sql.Length;
        }

        /// <summary>From <paramref name="from"/>, the index of the `)` closing the enclosing parenthesis, or of a `;` at this level, or the end.</summary>
        private static int ExpressionEnd(string sql, int from, bool stopAtComma = false)
        {
            int depth = 0;
            for (int i = from; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'') { i = LiteralEnd(sql, i) - 1; continue; }
                if (c == '(') depth++;
                else if (c == ')') { if (depth == 0) return i; depth--; }
                else if (depth == 0 && (c == ';' || (stopAtComma && c == ','))) return i;
            }
            return sql.Length;
        }

        private static bool InLiteral(string sql, int index)
        {
            for (int i = 0; i < index; i++)
                if (sql[i] == '\'') { i = LiteralEnd(sql, i) - 1; if (i >= index) return true; }
            return false;
        }

        private static string RewriteTop(string sql)
        {
            var matches = Regex.Matches(sql, @"\bselect(\s+distinct)?\s+top\s*\(?\s*(\d+)\s*\)?\s", I).Cast<Match>().Reverse();
            foreach (var m in matches)
            {
                if (InLiteral(sql, m.Index)) continue;
                int end = ExpressionEnd(sql, m.Index + m.Length);
                var body = sql.Substring(m.Index + m.Length, end - m.Index - m.Length).TrimEnd();
                sql = sql.Substring(0, m.Index) + "select" + m.Groups[1].Value + " " + body + " limit " + m.Groups[2].Value + sql.Substring(end);
            }
            return sql;
        }

        private static string RewriteConvert(string sql)
        {
            var matches = Regex.Matches(sql, @"\bconvert\s*\(\s*(\w+\s*(\([\d\s,]*\))?)\s*,", I).Cast<Match>().Reverse();
            foreach (var m in matches)
            {
                if (InLiteral(sql, m.Index)) continue;
                int end = ExpressionEnd(sql, m.Index + m.Length);
                var expression = sql.Substring(m.Index + m.Length, end - m.Index - m.Length).Trim();
                sql = sql.Substring(0, m.Index) + "cast(" + expression + " as " + m.Groups[1].Value + sql.Substring(end);
            }
            return sql;
        }

        /// <summary>
        /// Reads `exec[ute] [dbo].[SP_X] arg, ...` (the whole statement, one optional trailing `;`).
        /// Each argument is `value` or `@name = value`; a value is a literal, a number or a parameter of the call.
        /// Answers null if the statement is not a lone exec.
        /// </summary>
        public static (string Name, List<KeyValuePair<string, object>> Arguments)? ParseExec(string sql, IDictionary<string, object> parameters)
        {
            var m = Regex.Match(sql ?? "", @"^\s*exec(ute)?\s+(\[?dbo\]?\.)?\[?(\w+)\]?\s*", I);
            if (!m.Success) return null;
            var rest = sql.Substring(m.Length).Trim();
            if (rest.EndsWith(";")) rest = rest.Substring(0, rest.Length - 1).TrimEnd();
            var arguments = new List<KeyValuePair<string, object>>();
            int i = 0;
            while (i < rest.Length)
            {
                int end = ExpressionEnd(rest, i, stopAtComma: true);
                if (end < rest.Length && rest[end] != ',') return null; // a second statement follows
                var argument = rest.Substring(i, end - i).Trim();
                var named = Regex.Match(argument, @"^(@\w+)\s*=\s*(.*)$", RegexOptions.Singleline);
                if (named.Success)
                    arguments.Add(new KeyValuePair<string, object>(named.Groups[1].Value, ArgumentValue(named.Groups[2].Value.Trim(), parameters)));
                else
                    arguments.Add(new KeyValuePair<string, object>(null, ArgumentValue(argument, parameters)));
                i = end + 1;
            }
            return (m.Groups[3].Value, arguments);
        }

        private static object ArgumentValue(string text, IDictionary<string, object> parameters)
        {
            if (text.StartsWith("@"))
            {
                var hit = parameters?.FirstOrDefault(p => string.Equals(p.Key.StartsWith("@") ? p.Key : "@" + p.Key, text, StringComparison.OrdinalIgnoreCase));
                if (hit == null || hit.Value.Key == null) throw new InvalidOperationException("No value for " + text);
                return hit.Value.Value;
            }
            if (text.StartsWith("N'", StringComparison.OrdinalIgnoreCase)) text = text.Substring(1);
            if (text.StartsWith("'")) return text.Substring(1, text.Length - 2).Replace("''", "'");
            if (text.Equals("null", StringComparison.OrdinalIgnoreCase)) return null;
            if (Regex.IsMatch(text, @"^[A-Za-z_]\w*$")) return text; // a bare word is a string, as T-SQL reads it
            if (long.TryParse(text, out var whole)) return whole;
            if (double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var real)) return real;
            throw new InvalidOperationException("Cannot read exec argument " + text);
        }

        /// <summary>
        /// A statement of a batch with control flow: a plain statement (<see cref="Text"/>); a variable set (<see cref="Variable"/> takes
        /// the value of `select Text`, from `declare @v T [= x]` or `select [top n] @v = x ...`); `if Text` with its branches; `return`.
        /// </summary>
        public class Statement
        {
            public string Text, Variable;
            public List<Statement> Then, Else;
            public bool Return;
        }

        /// <summary>Whether the batch uses T-SQL's control flow (`declare`, `begin`, `return`) outside literals.</summary>
        public static bool HasControlFlow(string sql) => Split(sql ?? "").Any(p => !p.Item1 && Regex.IsMatch(p.Item2, @"\b(declare|begin|return)\b", I));

        /// <summary>The statements of a batch with control flow.</summary>
        public static List<Statement> ParseBatch(string sql)
        {
            int i = 0;
            return ParseBlock(sql, ref i, false);
        }

        private static readonly Regex Boundary = new Regex(@"\G(insert|update|delete|exec|execute|declare|if|else|begin|end|return|case|select)\b", I);

        private static List<Statement> ParseBlock(string sql, ref int i, bool inBlock)
        {
            var statements = new List<Statement>();
            while (true)
            {
                while (i < sql.Length && (char.IsWhiteSpace(sql[i]) || sql[i] == ';')) i++;
                if (i >= sql.Length) return statements;
                if (inBlock && WordAt(sql, i) == "end") { i += 3; return statements; }
                statements.Add(ParseStatement(sql, ref i));
            }
        }

        private static Statement ParseStatement(string sql, ref int i)
        {
            var word = WordAt(sql, i);
            if (word == "begin") { i += 5; return new Statement { Text = "1", Then = ParseBlock(sql, ref i, true) }; }
            if (word == "return") { i += 6; return new Statement { Return = true }; }
            if (word == "if")
            {
                int end = StatementEnd(sql, i + 2, true);
                var branch = new Statement { Text = sql.Substring(i + 2, end - i - 2).Trim() };
                i = end;
                branch.Then = new List<Statement> { ParseStatement(sql, ref i) };
                int next = i;
                while (next < sql.Length && (char.IsWhiteSpace(sql[next]) || sql[next] == ';')) next++;
                if (WordAt(sql, next) == "else")
                {
                    i = next + 4;
                    while (i < sql.Length && char.IsWhiteSpace(sql[i])) i++;
                    branch.Else = new List<Statement> { ParseStatement(sql, ref i) };
                }
                return branch;
            }
            var declare = Regex.Match(sql.Substring(i), @"^declare\s+(@\w+)\s+\w+(\s*\([^)]*\))?\s*(=)?", I);
            if (declare.Success)
            {
                i += declare.Length;
                if (!declare.Groups[3].Success) return new Statement { Variable = declare.Groups[1].Value, Text = "null" };
                int end = StatementEnd(sql, i, false);
                var set = new Statement { Variable = declare.Groups[1].Value, Text = sql.Substring(i, end - i).Trim() };
                i = end;
                return set;
            }
            int stop = StatementEnd(sql, i + Math.Max(word?.Length ?? 0, 1), false);
            var text = sql.Substring(i, stop - i).Trim();
            i = stop;
            var assign = Regex.Match(text, @"^select\s+(top\s*\(?\s*\d+\s*\)?\s+)?(@\w+)\s*=\s*(.*)$", I | RegexOptions.Singleline);
            return assign.Success ? new Statement { Variable = assign.Groups[2].Value, Text = assign.Groups[3].Value } : new Statement { Text = text };
        }

        /// <summary>The keyword that starts at <paramref name="i"/> (lower case), or null.</summary>
        private static string WordAt(string sql, int i)
        {
            if (i >= sql.Length || i > 0 && (char.IsLetterOrDigit(sql[i - 1]) || "_@#.[".Contains(sql[i - 1]))) return null;
            var m = Boundary.Match(sql, i);
            return m.Success ? m.Value.ToLowerInvariant() : null;
        }

        /// <summary>
        /// Where the statement from <paramref name="from"/> ends: at a `;` or at the next statement's keyword, outside literals, parentheses
        /// and `case ... end`; a condition also ends before `select`.
        /// </summary>
        private static int StatementEnd(string sql, int from, bool condition)
        {
            int depth = 0, cases = 0;
            for (int i = from; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'') { i = LiteralEnd(sql, i) - 1; continue; }
                if (c == '[') { int close = sql.IndexOf(']', i); if (close > 0) i = close; continue; }
                if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (depth == 0 && c == ';') return i;
                else if (depth == 0 && char.IsLetter(c))
                {
                    var word = WordAt(sql, i);
                    if (word == "case") cases++;
                    else if (word == "end" && cases > 0) cases--;
                    else if (word == "else" && cases > 0) { }
                    else if (word != null && (word != "select" || condition)) return i;
                }
            }
            return sql.Length;
        }
    }
}
