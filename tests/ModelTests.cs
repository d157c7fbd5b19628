/*
 * Checks that the context's static setup builds a working Entity Framework connection string and
 * that the model maps every set to a table with the expected foreign keys. Init stores the
 * connection values statically, and each later context reads them, so Init must run before a
 * context is built; the assembly attribute turns off parallel tests because every test class
 * shares that state.
 */
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DbCashManager.Tests
{
    using System.Data.Entity;
    using System.Data.Entity.Core.EntityClient;
    using System.Data.Entity.Infrastructure;
    using System.Data.SqlClient;
    using System.Linq;

    public class ModelTests
    {
        /// <summary>
        /// A port after the colon becomes ",1500" after the SQLEXPRESS instance name, and with no
        /// port the data source gets ",1433".
        /// </summary>
        [Theory]
        [InlineData("db.local:1500", @"db.local\SQLEXPRESS,1500")]
        [InlineData("db.local", @"db.local\SQLEXPRESS,1433")]
        public void InitBuildsTheConnectionString(string server, string dataSource)
        {
            // An empty user name leaves the setup unset, so the second call shows that a user name
            // is what makes IsSet true.
            CynerenCashEntities.Init(server, "", "pw", "Shop");
            Assert.False(CynerenCashEntities.IsSet);
            CynerenCashEntities.Init(server, "cashier", "pw", "Shop");
            Assert.True(CynerenCashEntities.IsSet);

            var entity = new EntityConnectionStringBuilder(CynerenCashEntities.Connectionstring);
            var sql = new SqlConnectionStringBuilder(entity.ProviderConnectionString);
            Assert.Equal("System.Data.SqlClient", entity.Provider);
            Assert.Equal("res://*/CynerenCashEntity.csdl|res://*/CynerenCashEntity.ssdl|res://*/CynerenCashEntity.msl", entity.Metadata);
            // Spaces are stripped before comparing, so the test does not depend on spacing around
            // the comma.
            Assert.Equal(dataSource, sql.DataSource.Replace(" ", ""));
            Assert.Equal(("Shop", "cashier", "pw", true), (sql.InitialCatalog, sql.UserID, sql.Password, sql.MultipleActiveResultSets));
        }

        [Fact]
        public void ModelLoadsWithEveryTableAndForeignKey()
        {
            // The test asserts only on generated SQL text and a creation script, so the port does
            // not need to reach a running server.
            CynerenCashEntities.Init("localhost:1", "sa", "pw", "Shop");
            using (var db = new CynerenCashEntities(false, 30))
            {
                var query = db.Items.Include(i => i.Barcodes).ToString();
                Assert.Contains("[dbo].[Barcodes]", query);
                Assert.Contains("[ItemId]", query);

                var script = ((IObjectContextAdapter)db).ObjectContext.CreateDatabaseScript();
                // Reflection finds every DbSet property, so a set added to the model is checked
                // without editing the test; each table must carry the property's name.
                foreach (var set in typeof(CynerenCashEntities).GetProperties().Where(p => p.PropertyType.Name == "DbSet`1"))
                {
                    Assert.Contains($"create table [dbo].[{set.Name}] (", script);
                }
                // Splitting gives one more piece than there are matches, hence the minus one: the
                // script must hold exactly 25 foreign key clauses.
                Assert.Equal(25, script.Split("foreign key").Length - 1);
                Assert.Contains("[Items_VAT1] foreign key ([VAT]) references [dbo].[VAT]([ID])", script);
                Assert.Contains("[DocumentLines_ItemVariantLine1] foreign key ([Variant2]) references [dbo].[ItemVariantLine]([ID])", script);
                Assert.Contains("[Items_SellPromoLastCall] foreign key ([ItemID]) references [dbo].[Items]([ID])", script);
                // Fails if any generated key column name ends in "_ID".
                Assert.DoesNotContain("_ID]", script);
            }
        }
    }
}
