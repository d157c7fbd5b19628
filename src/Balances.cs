/*
 * Describes one balance within a balance group, with its network address, active flag, brand,
 * operation type, PLU limit, price group, mask and bag-path settings. It also owns the PLU entries
 * that refer to it.
 */
namespace DbCashManager
{
    using System;
    using System.Collections.Generic;
    
    public partial class Balances
    {
        public Balances()
        {
            // Starts the collection empty, so PLU entries can be added to a new balance without a
            // null check.
            this.PLUTable = new HashSet<PLUTable>();
        }
    
        public long ID { get; set; }
        public int BalanceGroup { get; set; }
        public string Balance { get; set; }
        public string IpBalance { get; set; }
        public bool Active { get; set; }
        public int BalanceBrand { get; set; }
        public int TypeOperation { get; set; }
        public int PluMax { get; set; }
        public long PriceGroupId { get; set; }
        public long UpdateDate { get; set; }
        public string Mask { get; set; }
        public Nullable<bool> SlaveBalance { get; set; }
        public string PathBag { get; set; }
        public string MaskOnBag { get; set; }
    
        public virtual ICollection<PLUTable> PLUTable { get; set; }
    }
}
