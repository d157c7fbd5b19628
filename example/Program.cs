/*
 * Creates the schema from the model's generated script and the stored procedures from
 * StoredProcedures.sql. It then fills in a shop and a member price group, a promotion, two items
 * with barcodes and prices, and a closed document for a member customer. A third context, opened
 * with explicit connection values, reads it all back and looks up the barcode given on the command
 * line. The steps must run in this order, because each one reads what the one before it wrote.
 */
namespace DbCashManager.Example
{
    using System;
    using System.Configuration;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;

    // Plays the part of the point-of-sale program that loads the library, against the SQL Server stand-in
    // of stubs/ (example/run.sh starts it). Usage: Example BARCODE
    internal static class Program
    {
        private static void Main(string[] args)
        {
            // The connection string named in App.config: make the tables and the stored procedures.
            using (var db = new CynerenCashEntities())
            {
                db.Database.ExecuteSqlCommand(((IObjectContextAdapter)db).ObjectContext.CreateDatabaseScript());
                // GO is a batch separator, not a statement, so the file is cut at every line
                // holding only GO (Multiline makes ^ and $ match at each line) and each piece runs
                // as its own command.
                foreach (var batch in Regex.Split(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "StoredProcedures.sql")), @"^GO\s*$", RegexOptions.Multiline))
                    db.Database.ExecuteSqlCommand(batch);
            }

            // The Init settings: put in the shop's data.
            var server = ConfigurationManager.AppSettings["Server"];
            CynerenCashEntities.Init(server, "sa", "pw", "CynerenCash");
            var shop = new PriceGroups();
            var members = new PriceGroups();
            using (var db = new CynerenCashEntities(false, 60))
            {
                db.PriceGroups.AddRange(new[] { shop, members });
                // The promotion runs from an hour ago to a day ahead, in DateTime ticks, so the
                // tick value passed to GetItemForSell below falls between its two bounds.
                var promo = db.SellPromo.Add(new SellPromo { ValidFrom = DateTime.Now.AddHours(-1).Ticks, ValidTo = DateTime.Now.AddDays(1).Ticks });
                // Saved first so that shop.ID, members.ID and promo.ID hold their generated keys.
                // The price and discount rows below copy them as plain numbers, which would
                // otherwise all be 0.
                db.SaveChanges();
                var document = new Documents { Code = "D-0001", Closed = true, Total = 1.90, Customers = new Customers { Customer = "Ada Lovelace", PriceGroup = members.ID } };
                var vat = new VAT { Value = 22 };
                // Each tuple holds the name, barcode, shop price, member price and the price on
                // the document line; the line prices 0.90 + 1.00 make the document's Total of
                // 1.90.
                foreach (var (name, barcode, price, memberPrice, sold) in new[] { ("Espresso", "8001", 1.10, 0.90, 0.90), ("Croissant", "8002", 1.50, 1.20, 1.00) })
                {
                    var item = new Items { ItemCode = name.Substring(0, 3).ToUpper(), Description = name, VAT1 = vat };
                    item.Barcodes.Add(new Barcodes { Barcode = barcode, PrimaryBarcode = true });
                    item.PriceTable.Add(new PriceTable { PriceGroupID = shop.ID, Price = price });
                    item.PriceTable.Add(new PriceTable { PriceGroupID = members.ID, Price = memberPrice });
                    if (name == "Croissant")
                        item.SellPromoDiscount.Add(new SellPromoDiscount { SellPromoID = promo.ID, PricePromo = sold, MaxQuantityPromo = 2 });
                    // The line is linked through the Items navigation because the item has no ID
                    // yet; SaveChanges fills in ItemId.
                    document.DocumentLines.Add(new DocumentLines { Items = item, Description = name, Quantity = 1, TotalLine = sold });
                }
                db.Documents.Add(document);
                db.SaveChanges();
            }

            // The explicit server, catalog, user and password: read it all back.
            using (var db = new CynerenCashEntities(true, 60, server, "CynerenCash", "sa", "pw"))
            {
                var document = db.Documents.Include(d => d.DocumentLines).Include(d => d.Customers).First();
                Console.WriteLine($"Document {document.Code} ({(document.Closed ? "closed" : "open")}) for {document.Customers.Customer}, total {document.Total:0.00}");
                foreach (var line in document.DocumentLines.OrderBy(l => l.ID))
                    Console.WriteLine($"  {line.Quantity} x {line.Description,-10} {line.TotalLine:0.00}");
                // The arguments follow the order of the GetItemForSell import: tickNow, barcode,
                // itemId, ItemCode, defaultPriceGroup, specificPriceGroupID and custPriceGroup.
                // Running with no argument makes args[0] throw IndexOutOfRangeException.
                var item = db.GetItemForSell(DateTime.Now.Ticks, args[0], null, null, shop.ID, null, document.Customers.PriceGroup).FirstOrDefault();
                if (item == null)
                    Console.WriteLine($"No item found for barcode {args[0]}");
                else
                    Console.WriteLine($"Item for barcode {args[0]}: {item.Description}, price {item.DefaultPrice:0.00} (price group {item.PriceGroupID}), promotion price {item.PricePromo?.ToString("0.00") ?? "none"}, VAT {item.VatValue}%");
                Console.WriteLine($"RiorganizeRebuildIndex returned {db.RiorganizeRebuildIndex()}");
            }
        }
    }
}
