namespace DbCashManager.Tests
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Linq;
    using Xunit;

    public class TablesTests
    {
        [Fact]
        public void AddReadChangeAndRemoveThroughTheContext()
        {
            var name = StandIn.NewDatabase();
            using (var db = new CynerenCashEntities(false, 30))
            {
                var vat = new VAT { Value = 22 };
                var group = new PriceGroups();
                foreach (var code in new[] { "A1", "B2" })
                {
                    var item = new Items { ItemCode = code, Description = "Item " + code, VAT1 = vat, Promo = code == "B2" };
                    item.Barcodes.Add(new Barcodes { Barcode = code + "-1", PrimaryBarcode = true });
                    item.Barcodes.Add(new Barcodes { Barcode = code + "-2" });
                    // Each item gets one price in group 0: 1.5 for A1 and 2.25 for B2, which are
                    // the line totals used below.
                    item.PriceTable.Add(new PriceTable { PriceGroupID = 0, Price = code == "A1" ? 1.5 : 2.25 });
                    db.Items.Add(item);
                }
                db.PriceGroups.Add(group);
                // Saving here gives the price group its ID, which the customer needs as a plain
                // value on the next line.
                db.SaveChanges();
                var customer = new Customers { Customer = "Ada", PriceGroup = group.ID };
                var document = new Documents { Code = "D1", Closed = true, Customers = customer, Total = 3.75 };
                // Items are read back from the database so each line refers to a saved item; the
                // line totals 1.5 + 2.25 make the document Total of 3.75.
                foreach (var item in db.Items.ToList())
                {
                    document.DocumentLines.Add(new DocumentLines { Items = item, Description = item.Description, Quantity = 1, TotalLine = item.PriceTable.First().Price });
                }
                db.Documents.Add(document);
                db.SaveChanges();
            }

            // Arguments go as server, database name, user, password, so this context opens the
            // database created above without going through Init.
            using (var db = new CynerenCashEntities(false, 30, $"localhost:{StandIn.Server.Port}", name, "sa", "pw"))
            {
                var document = db.Documents.Include(d => d.DocumentLines).Include(d => d.Customers).Single();
                Assert.Equal(("D1", "Ada", 3.75), (document.Code, document.Customers.Customer, document.Total));
                Assert.Equal(new[] { "Item A1", "Item B2" }, document.DocumentLines.Select(l => l.Description).OrderBy(d => d));
                var barcodes = 0;
                // Barcodes are not included in this query, yet they are counted while it is still
                // being read, so the connection must allow a second open reader.
                foreach (var item in db.Items.Where(i => i.VAT1.Value == 22))
                {
                    barcodes += item.Barcodes.Count;
                    Assert.Equal(22, item.VAT1.Value);
                }
                // Two barcodes for each of the two items.
                Assert.Equal(4, barcodes);
                db.Items.Single(i => i.ItemCode == "B2").Description = "Changed";
                db.Barcodes.Remove(db.Barcodes.Single(b => b.Barcode == "A1-2"));
                db.SaveChanges();
            }

            // A third context, opened with the first argument true, confirms that the change and
            // the removal were saved.
            using (var db = new CynerenCashEntities(true, 30))
            {
                Assert.Equal("Changed", db.Items.Single(i => i.ItemCode == "B2").Description);
                Assert.Equal(new[] { "A1-1", "B2-1", "B2-2" }, db.Barcodes.OrderBy(b => b.Barcode).Select(b => b.Barcode));
                // Only B2 was marked Promo, and its first barcode is primary.
                Assert.Contains(db.Items.Single(i => i.Promo).Barcodes, b => b.PrimaryBarcode);
            }
        }

        [Fact]
        public void SavingARemovedItemRaisesConcurrency()
        {
            StandIn.NewDatabase();
            using (var db = new CynerenCashEntities(false, 30))
            {
                db.Items.Add(new Items { ItemCode = "C3", VAT1 = new VAT { Value = 10 } });
                db.SaveChanges();
            }
            using (var first = new CynerenCashEntities(false, 30))
            using (var second = new CynerenCashEntities(false, 30))
            {
                var item = first.Items.Single();
                // Deleting the row through the second context means the first context's update
                // affects no rows, which Entity Framework reports as a concurrency exception.
                second.Items.Remove(second.Items.Single());
                second.SaveChanges();
                item.Description = "Too late";
                Assert.Throws<DbUpdateConcurrencyException>(() => first.SaveChanges());
            }
        }
    }
}
