namespace DbCashManager.Tests
{
    using System.Linq;
    using Xunit;

    public class ProceduresTests
    {
        /// <summary>
        /// Used as the tick passed to the procedure; the promotions' validity bounds are set
        /// relative to it.
        /// </summary>
        private const long Now = 1000;

        // Item A1 (barcode 800) has prices in groups 1 and 2, and two promotions: one active around Now,
        // one from Now + 100 on. Item B2 has no price and no promotion.
        private static void AddItems()
        {
            // Repoints the static connection, so every context opened afterwards, including those
            // in Find, uses this database.
            StandIn.NewDatabase();
            using (var db = new CynerenCashEntities(false, 30))
            {
                var vat = new VAT { Value = 22 };
                var a1 = new Items { ItemCode = "A1", Description = "Apple", VAT1 = vat, UM = 2 };
                a1.Barcodes.Add(new Barcodes { Barcode = "800" });
                a1.PriceTable.Add(new PriceTable { PriceGroupID = 1, Price = 1.5 });
                a1.PriceTable.Add(new PriceTable { PriceGroupID = 2, Price = 1.25 });
                db.Items.Add(a1);
                db.Items.Add(new Items { ItemCode = "B2", VAT1 = vat });
                var now = new SellPromo { ValidFrom = Now - 10, ValidTo = Now + 10, CashFromAge = 18, CashOnlyFidelity = 1, CashValidityPeriods = "Mon" };
                var later = new SellPromo { ValidFrom = Now + 100, CashGender = 2 };
                db.SellPromo.Add(now);
                db.SellPromo.Add(later);
                // This first save assigns the promotions their IDs, which the promotion rows below
                // refer to by value.
                db.SaveChanges();
                a1.SellPromoDiscount.Add(new SellPromoDiscount { SellPromoID = now.ID, PricePromo = 0.99, MaxQuantityPromo = 3 });
                a1.SellPromoTakeBuy.Add(new SellPromoTakeBuy { SellPromoID = now.ID, Take = 3, Buy = 2, OnlyOne = true });
                a1.SellPromoExtraPoint.Add(new SellPromoExtraPoint { SellPromoID = later.ID, ExtraPoint = 5 });
                db.SaveChanges();
            }
        }

        /// <summary>
        /// Find's parameters come in a different order from the procedure's: tick, barcode, id,
        /// code, default group, specific group, customer group. SingleOrDefault gives null when no
        /// row matches and throws when several rows match.
        /// </summary>
        private static GetItemForSell_Result Find(string barcode, long? itemId = null, string code = null, long? tick = Now, long? specific = null, long? customer = null, long? byDefault = 1)
        {
            using (var db = new CynerenCashEntities(false, 30))
                return db.GetItemForSell(tick, barcode, itemId, code, byDefault, specific, customer).SingleOrDefault();
        }

        [Fact]
        public void FindsAnItemByBarcodeIdOrCode()
        {
            AddItems();
            var byBarcode = Find("800");
            Assert.Equal(("A1", "Apple", 2, 22.0), (byBarcode.ItemCode, byBarcode.Description, byBarcode.UM, byBarcode.VatValue));
            // The barcode "none" matches nothing, so the item can only be found here through its
            // id.
            Assert.Equal("A1", Find("none", itemId: byBarcode.ID).ItemCode);
            // The code wins over the barcode: 800 belongs to A1, yet B2 comes back.
            Assert.Equal("B2", Find("800", code: "B2").ItemCode);
            Assert.Null(Find("unknown"));
        }

        [Fact]
        public void PriceComesFromTheFirstGroupWithAPrice()
        {
            AddItems();
            // Group 3 has no price for A1, so the customer's group 2 gives 1.25.
            Assert.Equal((1.25, 2L), Price(Find("800", specific: 3, customer: 2)));
            // The specific group 1 comes before the customer's group 2, giving 1.5.
            Assert.Equal((1.5, 1L), Price(Find("800", specific: 1, customer: 2)));
            // Group 3 has no price, so the default group 1 supplies 1.5.
            Assert.Equal((1.5, 1L), Price(Find("800", customer: 3)));
            // B2 has no prices at all, so the price is 0 and the reported group is the default 1.
            Assert.Equal((0.0, 1L), Price(Find(null, code: "B2", specific: 2)));
            // With no default group the reported group falls to 0.
            Assert.Equal((0.0, 0L), Price(Find(null, code: "B2", byDefault: null)));
        }

        private static (double, long) Price(GetItemForSell_Result item)
        {
            return (item.DefaultPrice, item.PriceGroupID);
        }

        [Fact]
        public void PromotionIsTheNewestActiveAtTickNow()
        {
            AddItems();
            var now = Find("800");
            // At Now only the first promotion is active, so it supplies the discount and the
            // take/buy values, while the extra points, which belong to the later one, stay 0.
            Assert.Equal((0.99, 3.0, 3, 2, true, 0), (now.PricePromo, now.MaxQuantityPromo, now.Take, now.Buy, now.OnlyOne, now.ExtraPoint));
            Assert.Equal((18, (int?)null, 1, "Mon"), (now.CashFromAge, now.CashGender, now.CashOnlyFidelity, now.CashValidityPeriods));
            // The later promotion has no end, so it still applies at Now + 200 and supplies only
            // the extra points and the gender.
            var later = Find("800", tick: Now + 200);
            Assert.Equal((null, 0.0, 0, false, 5), (later.PricePromo, later.MaxQuantityPromo, later.Take, later.OnlyOne, later.ExtraPoint));
            Assert.Equal(((int?)2, (int?)null, 0), (later.CashGender, later.CashFromAge, later.CashOnlyFidelity));
            // Now + 50 falls after the first promotion ends (Now + 10) and before the later one
            // starts (Now + 100), so every promotion field is null or zero.
            var none = Find("800", tick: Now + 50);
            Assert.Equal((null, 0, 0, (int?)null, 0, null), (none.PricePromo, none.Take, none.ExtraPoint, none.CashFromAge, none.CashOnlyFidelity, none.CashValidityPeriods));
        }

        [Fact]
        public void RebuildingTheIndexesKeepsTheItems()
        {
            AddItems();
            // Runs on its own context; the lookup afterwards shows the data can still be found.
            using (var db = new CynerenCashEntities(false, 30))
                db.RiorganizeRebuildIndex();
            Assert.Equal("A1", Find("800").ItemCode);
        }
    }
}
