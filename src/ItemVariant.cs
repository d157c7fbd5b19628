/*
 * A variant family with code and description, owning its variant lines and referenced by items
 * through two separate slots.
 */
namespace DbCashManager
{
    using System.Collections.Generic;
    
    public partial class ItemVariant
    {
        public ItemVariant()
        {
            // Items and Items1 are two sets because an item can reference a variant family through
            // either of its two variant fields.
            this.Items = new HashSet<Items>();
            this.Items1 = new HashSet<Items>();
            this.ItemVariantLine = new HashSet<ItemVariantLine>();
        }
    
        public long ID { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
    
        public virtual ICollection<Items> Items { get; set; }
        public virtual ICollection<Items> Items1 { get; set; }
        public virtual ICollection<ItemVariantLine> ItemVariantLine { get; set; }
    }
}
