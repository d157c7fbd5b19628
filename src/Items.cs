/*
 * Item master record holding code, description, VAT, unit, type, state, promo flag, till category
 * and order, sell type, image, department and up to two variant families. Prices, PLUs,
 * promotions, group memberships, barcodes, document lines and last-call promos all hang off it as
 * collections, with links to its category, VAT row and variant families.
 */
namespace DbCashManager
{
    using System;
    using System.Collections.Generic;
    
    public partial class Items
    {
        public Items()
        {
            // Every child collection starts empty, so a new item can take related rows without
            // null checks.
            this.PriceTable = new HashSet<PriceTable>();
            this.PLUTable = new HashSet<PLUTable>();
            this.SellPromoDiscount = new HashSet<SellPromoDiscount>();
            this.SellPromoExtraPoint = new HashSet<SellPromoExtraPoint>();
            this.SellPromoTakeBuy = new HashSet<SellPromoTakeBuy>();
            this.SellPromoTrigger = new HashSet<SellPromoTrigger>();
            this.GroupLines = new HashSet<GroupLines>();
            this.Barcodes = new HashSet<Barcodes>();
            this.DocumentLines = new HashSet<DocumentLines>();
            this.SellPromoLastCall = new HashSet<SellPromoLastCall>();
        }
    
        public long ID { get; set; }
        public string ItemCode { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// VAT is the key column, and the VAT row itself is reached through VAT1, because the
        /// property name VAT is already taken.
        /// </summary>
        public long VAT { get; set; }
        public int UM { get; set; }
        public int Type { get; set; }
        public int State { get; set; }
        public bool Promo { get; set; }
        public Nullable<long> CashCategory { get; set; }
        public Nullable<int> CashCategoryOrder { get; set; }
        public int SellType { get; set; }
        public long UpdateDate { get; set; }
        public string ImagePath { get; set; }
        public Nullable<long> DepartmentID { get; set; }
        /// <summary>
        /// Variant1 and Variant2 pair with ItemVariant and ItemVariant1 respectively.
        /// </summary>
        public Nullable<long> Variant1 { get; set; }
        public Nullable<long> Variant2 { get; set; }
    
        public virtual CashCategories CashCategories { get; set; }
        public virtual VAT VAT1 { get; set; }
        public virtual ICollection<PriceTable> PriceTable { get; set; }
        public virtual ICollection<PLUTable> PLUTable { get; set; }
        public virtual ICollection<SellPromoDiscount> SellPromoDiscount { get; set; }
        public virtual ICollection<SellPromoExtraPoint> SellPromoExtraPoint { get; set; }
        public virtual ICollection<SellPromoTakeBuy> SellPromoTakeBuy { get; set; }
        public virtual ICollection<SellPromoTrigger> SellPromoTrigger { get; set; }
        public virtual ICollection<GroupLines> GroupLines { get; set; }
        public virtual ICollection<Barcodes> Barcodes { get; set; }
        public virtual ItemVariant ItemVariant { get; set; }
        public virtual ItemVariant ItemVariant1 { get; set; }
        public virtual ICollection<DocumentLines> DocumentLines { get; set; }
        public virtual ICollection<SellPromoLastCall> SellPromoLastCall { get; set; }
    }
}
