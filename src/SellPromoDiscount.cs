/*
 * Promotion price of one item under one SellPromo; the example gives the Croissant 1.00 with a
 * MaxQuantityPromo of 2.
 */
namespace DbCashManager
{
    public partial class SellPromoDiscount
    {
        public long ID { get; set; }
        public long SellPromoID { get; set; }
        public long ItemID { get; set; }
        public double PricePromo { get; set; }
        public double MaxQuantityPromo { get; set; }
    }
}
