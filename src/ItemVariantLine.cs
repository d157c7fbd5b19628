/*
 * A single variant value inside a family, referenced by document lines through either of two
 * variant slots.
 */
namespace DbCashManager
{
    using System.Collections.Generic;
    
    public partial class ItemVariantLine
    {
        public ItemVariantLine()
        {
            // Two document-line sets, one for each of the two variant navigations on
            // DocumentLines.
            this.DocumentLines = new HashSet<DocumentLines>();
            this.DocumentLines1 = new HashSet<DocumentLines>();
        }
    
        public long ID { get; set; }
        public long ItemVariantID { get; set; }
        public string VariantCode { get; set; }
        public string Description { get; set; }
    
        public virtual ItemVariant ItemVariant { get; set; }
        public virtual ICollection<DocumentLines> DocumentLines { get; set; }
        public virtual ICollection<DocumentLines> DocumentLines1 { get; set; }
    }
}
