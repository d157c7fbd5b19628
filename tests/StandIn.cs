namespace DbCashManager.Tests
{
    using System;
    using System.Data.Entity.Infrastructure;
    using System.IO;
    using System.Text.RegularExpressions;
    using SqlServerStub;

    // Starts the SQL Server stand-in of stubs/ once; each test gets a fresh database with the model's tables
    // and the stored procedures.
    internal static class StandIn
    {
        public static readonly TdsServer Server = new TdsServer(0, Path.Combine(Path.GetTempPath(), "dbcash-tests-" + Guid.NewGuid().ToString("N")));

        public static string NewDatabase()
        {
            var name = "Shop" + Guid.NewGuid().ToString("N");
            CynerenCashEntities.Init($"localhost:{Server.Port}", "sa", "pw", name);
            using (var db = new CynerenCashEntities(false, 30))
            {
                db.Database.ExecuteSqlCommand(((IObjectContextAdapter)db).ObjectContext.CreateDatabaseScript());
                foreach (var batch in Regex.Split(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "StoredProcedures.sql")), @"^GO\s*$", RegexOptions.Multiline))
                    db.Database.ExecuteSqlCommand(batch);
            }
            return name;
        }
    }
}
