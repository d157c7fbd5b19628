namespace DbCashManager.Tests
{
    using System;
    using System.Data.Entity.Infrastructure;
    using System.IO;
    using SqlServerStub;

    // Starts the SQL Server stand-in of stubs/ once, and makes each test a fresh database from the model.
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
            }
            return name;
        }
    }
}
