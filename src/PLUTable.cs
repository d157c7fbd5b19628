/*
 * Assigns a PLU number on one balance to one item, with a PLU type and a flag for variable price.
 */
namespace DbCashManager
{
    public partial class PLUTable
    {
        public long ID { get; set; }
        public long ItemID { get; set; }
        public long BalanceID { get; set; }
        public int PLU { get; set; }
        public int TypePLU { get; set; }
        public bool VariablePrice { get; set; }
        public long UpdateDate { get; set; }
    
        public virtual Balances Balances { get; set; }
        public virtual Items Items { get; set; }
    }
}
