/*
 * Per-item rule under one SellPromo, holding integer Take and Buy counts and an OnlyOne flag.
 */
namespace DbCashManager
{
    public partial class SellPromoTakeBuy
    {
        public long ID { get; set; }
        public long SellPromoID { get; set; }
        public long ItemID { get; set; }
        public int Take { get; set; }
        public int Buy { get; set; }
        public bool OnlyOne { get; set; }
    }
}
