/*
 * Row tied to one item through its required ItemID key, mapped in MapAssociations.
 */
namespace DbCashManager
{
    public partial class SellPromoTrigger
    {
        public long ID { get; set; }
        public long ItemID { get; set; }
    }
}
