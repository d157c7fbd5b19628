/*
 * Extra points for one item under one SellPromo, linked through SellPromoID and ItemID.
 */
namespace DbCashManager
{
    public partial class SellPromoExtraPoint
    {
        public long ID { get; set; }
        public long SellPromoID { get; set; }
        public long ItemID { get; set; }
        public int ExtraPoint { get; set; }
    }
}
