// SQL Server stand-in (a host's stand-in, not part of the library): one SQLite file a database. Rewrites
// the T-SQL that reaches it for SQLite, keeps stored procedures in a table and runs them when called.
namespace SqlServerStub
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Microsoft.Data.Sqlite;

    internal sealed class SqliteDatabase
    {
        private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.Multiline;
        private static readonly string[] TypeNames = { "bigint", "int", "bit", "float", "nvarchar", "varbinary" };
        private readonly SqliteConnection connection;

        public SqliteDatabase(string path)
        {
            connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path }.ToString());
            connection.Open();
            Execute("CREATE TABLE IF NOT EXISTS __Procedures (Name TEXT PRIMARY KEY, Parameters TEXT, Body TEXT)", null);
        }

        // A result set (Names, Types, Rows), or the count of rows that the other statements changed.
        public sealed class Result
        {
            public string[] Names;
            public string[] Types;
            public List<object[]> Rows = new List<object[]>();
            public long Count;
        }

        public List<Result> Call(string procedure, IEnumerable<KeyValuePair<string, object>> values)
        {
            var found = Execute("SELECT Parameters, Body FROM __Procedures WHERE Name = @name", new[] { new KeyValuePair<string, object>("@name", Name(procedure)) })[0].Rows;
            if (found.Count == 0)
            {
                throw new InvalidOperationException($"Could not find stored procedure '{procedure}'.");
            }
            var given = values.ToDictionary(v => v.Key, v => v.Value, StringComparer.OrdinalIgnoreCase);
            // A declared parameter that the call does not pass is bound as NULL, whereas SQL
            // Server rejects a call that omits a parameter with no default.
            var parameters = ((string)found[0][0]).Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select(p => new KeyValuePair<string, object>(p, given.TryGetValue(p, out var value) ? value : null));
            return Execute((string)found[0][1], parameters);
        }

        public List<Result> Execute(string sql, IEnumerable<KeyValuePair<string, object>> parameters)
        {
            var procedure = Regex.Match(sql, @"^(?:\s*--[^\n]*\n)*\s*CREATE\s+PROC(?:EDURE)?\s+(\S+)(.*?)\bAS\b(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (procedure.Success)
            {
                var names = string.Join(",", Regex.Matches(procedure.Groups[2].Value, @"@\w+").Select(m => m.Value));
                // The body is kept as text and only rewritten and run when the procedure is
                // called, so its errors surface then; SQL Server parses the body at CREATE. An
                // existing procedure of the same name is replaced here, where CREATE PROCEDURE on
                // an existing name fails in SQL Server.
                sql = "INSERT OR REPLACE INTO __Procedures VALUES (@name, @parameters, @body)";
                parameters = new Dictionary<string, object> { ["@name"] = Name(procedure.Groups[1].Value), ["@parameters"] = names, ["@body"] = procedure.Groups[3].Value };
            }
            var text = Rewrite(sql);
            var results = new List<Result>();
            if (string.IsNullOrWhiteSpace(text.Replace(";", "")))
                return results;
            lock (connection)
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = text;
                    foreach (var parameter in parameters ?? Enumerable.Empty<KeyValuePair<string, object>>())
                        command.Parameters.AddWithValue(parameter.Key, parameter.Value ?? DBNull.Value);
                    var casts = CastTypes(text);
                    using (var reader = command.ExecuteReader())
                    {
                        do
                        {
                            if (reader.FieldCount > 0)
                                results.Add(Read(reader, casts));
                        }
                        while (reader.NextResult());
                        if (reader.RecordsAffected >= 0 && Regex.IsMatch(text, @"\b(INSERT|UPDATE|DELETE)\b", RegexOptions.IgnoreCase))
                            results.Add(new Result { Count = reader.RecordsAffected });
                    }
                }
            }
            return results;
        }

        // Column types: a table column's declared type, else the type it is CAST to, else its values'.
        private static Result Read(SqliteDataReader reader, Dictionary<string, string> casts)
        {
            var result = new Result { Names = Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToArray() };
            var schema = reader.GetSchemaTable().Rows;
            var declared = Enumerable.Range(0, reader.FieldCount).Select(i => schema[i]["BaseColumnName"] is string column && column.Length > 0 ? reader.GetDataTypeName(i).ToLowerInvariant() : "").ToArray();
            while (reader.Read())
            {
                var row = new object[reader.FieldCount];
                reader.GetValues(row);
                result.Rows.Add(row.Select(v => v is DBNull ? null : v).ToArray());
            }
            // A column with no declared type, no CAST alias and only NULL values is reported as
            // int, while SQL Server reports the column's real type.
            result.Types = result.Names.Select((name, i) =>
            {
                if (declared[i] == "integer" || TypeNames.Contains(declared[i]))
                    return declared[i] == "integer" ? "bigint" : declared[i];
                if (casts.TryGetValue(name, out var cast))
                    return TypeNames.Contains(cast) ? cast : cast == "real" ? "float" : "nvarchar";
                var value = result.Rows.Select(r => r[i]).FirstOrDefault(v => v != null);
                return value is double ? "float" : value is string ? "nvarchar" : value is byte[] ? "varbinary" : "int";
            }).ToArray();
            return result;
        }

        private static Dictionary<string, string> CastTypes(string sql)
        {
            var types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (Match cast in Regex.Matches(sql, @"\bCAST\s*\(", RegexOptions.IgnoreCase))
            {
                var end = cast.Index + cast.Length;
                for (var depth = 1; end < sql.Length && depth > 0; end++)
                    depth += sql[end] == '(' ? 1 : sql[end] == ')' ? -1 : 0;
                var type = Regex.Match(sql.Substring(cast.Index, end - cast.Index), @"\bAS\s+(\w+)", RegexOptions.IgnoreCase | RegexOptions.RightToLeft);
                var alias = Regex.Match(sql.Substring(end), @"^\s+AS\s+\[?(\w+)", RegexOptions.IgnoreCase);
                if (alias.Success)
                    types[alias.Groups[1].Value] = type.Groups[1].Value.ToLowerInvariant();
            }
            return types;
        }

        private static string Name(string procedure)
        {
            return Regex.Replace(procedure, @"\[dbo\]\.|dbo\.|[\[\]]", "", RegexOptions.IgnoreCase);
        }

        private static string Rewrite(string sql)
        {
            sql = Regex.Replace(sql, @"\[dbo\]\.|\bdbo\.", "", Options);
            sql = Regex.Replace(sql, @"(?<![\w'])N'", "'");
            sql = Regex.Replace(sql, @"^\s*SET\s+\w+\s+(ON|OFF)\b\s*;?", "", Options);
            sql = Regex.Replace(sql, @"\bINSERT\s+(?!INTO\b|OR\b)", "INSERT INTO ", Options);
            sql = Regex.Replace(sql, @"\bDELETE\s+(?!FROM\b)", "DELETE FROM ", Options);
            sql = Regex.Replace(sql, @"@@ROWCOUNT", "changes()", Options);
            sql = Regex.Replace(sql, @"\bscope_identity\(\)", "last_insert_rowid()", Options);
            sql = Regex.Replace(sql, @"\bOFFSET\s+(\S+)\s+ROWS\s+FETCH\s+NEXT\s+(\S+)\s+ROWS\s+ONLY", "LIMIT $2 OFFSET $1", Options);
            sql = Regex.Replace(sql, @"\[(bigint|int|bit|float|nvarchar|varbinary)\]", "$1", Options);
            sql = Regex.Replace(sql, @"\b(nvarchar|varbinary)\s*\(\s*max\s*\)", "$1", Options);
            sql = Regex.Replace(sql, @"\bbigint\s+not\s+null\s+identity\b", "integer not null primary key", Options);
            sql = Regex.Replace(sql, @",\s*primary\s+key\s*\([^)]*\)", "", Options);
            // Foreign key constraints are dropped, so references are never checked, unlike SQL
            // Server, which enforces them.
            sql = Regex.Replace(sql, @"^\s*alter\s+table\s.*\bforeign\s+key\b.*$", "", Options);
            sql = Regex.Replace(sql, @"\bALTER\s+INDEX\s+ALL\s+ON\s+(\S+)\s+REBUILD\b", "REINDEX $1", Options);
            sql = Regex.Replace(sql, @"^(SELECT|INSERT|UPDATE|DELETE)\b", ";$1", Options);
            for (var top = Regex.Match(sql, @"\bTOP\s*\(([^)]*)\)", Options); top.Success; top = Regex.Match(sql, @"\bTOP\s*\(([^)]*)\)", Options))
            {
                var end = top.Index + top.Length;
                for (var depth = 0; end < sql.Length && !(depth == 0 && (sql[end] == ')' || sql[end] == ';')); end++)
                    depth += sql[end] == '(' ? 1 : sql[end] == ')' ? -1 : 0;
                sql = sql.Substring(0, top.Index) + sql.Substring(top.Index + top.Length, end - top.Index - top.Length) + " LIMIT " + top.Groups[1].Value + sql.Substring(end);
            }
            return sql;
        }
    }
}
