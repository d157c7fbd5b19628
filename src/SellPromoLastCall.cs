/*
 * Row tied to one item through its required ItemID key.
 */
namespace DbCashManager
{
    public partial class SellPromoLastCall
    {
        public long ID { get; set; }
        public long ItemID { get; set; }
    }
}
