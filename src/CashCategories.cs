/*
 * A till category with name, colour, VAT link, optional display order and image path. It holds the
 * items filed under it.
 */
namespace DbCashManager
{
    using System;
    using System.Collections.Generic;
    
    public partial class CashCategories
    {
        public CashCategories()
        {
            // Starts the collection empty, so a new category has a usable Items set.
            this.Items = new HashSet<Items>();
        }
    
        public long ID { get; set; }
        public string Name { get; set; }
        public string Color { get; set; }
        public long VatID { get; set; }
        public Nullable<int> CashOrder { get; set; }
        public long UpdateDate { get; set; }
        public string ImagePath { get; set; }
    
        public virtual VAT VAT { get; set; }
        public virtual ICollection<Items> Items { get; set; }
    }
}
