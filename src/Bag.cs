/*
 * Plain row holding one value per PLU within a balance group and bag.
 */
namespace DbCashManager
{
    public partial class Bag
    {
        public long ID { get; set; }
        public int BalanceGroup { get; set; }
        public int BagID { get; set; }
        public int Plu { get; set; }
        public double Value { get; set; }
    }
}
