/*
 * Row returned by GetItemForSell on the context. That call passes a tick time, a barcode, an item
 * ID or code, and default, specific and customer price group IDs to the database function, then
 * maps each result row onto these properties. Each row mixes item master data with the resolved
 * price, price group and promo terms.
 */
namespace DbCashManager
{
    using System;
    
    public partial class GetItemForSell_Result
    {
        public long ID { get; set; }
        public string ItemCode { get; set; }
        public string Description { get; set; }
        public int UM { get; set; }
        public long VatId { get; set; }
        public double VatValue { get; set; }
        public Nullable<long> CashCategory { get; set; }
        public Nullable<int> CashCategoryOrder { get; set; }
        public int State { get; set; }
        public int Type { get; set; }
        public bool Promo { get; set; }
        public int SellType { get; set; }
        /// <summary>
        /// DefaultPrice and PriceGroupID are non-nullable, but PricePromo may be null.
        /// </summary>
        public double DefaultPrice { get; set; }
        public long PriceGroupID { get; set; }
        public Nullable<double> PricePromo { get; set; }
        /// <summary>
        /// Take, Buy, OnlyOne, ExtraPoint and MaxQuantityPromo hold the promo terms for the item
        /// and are always filled, even when Promo is false.
        /// </summary>
        public int Take { get; set; }
        public int Buy { get; set; }
        public bool OnlyOne { get; set; }
        public int ExtraPoint { get; set; }
        public Nullable<long> DepartmentID { get; set; }
        public double MaxQuantityPromo { get; set; }
        public Nullable<long> Variant1 { get; set; }
        public Nullable<long> Variant2 { get; set; }
        /// <summary>
        /// The Cash* limits on age, gender and minimum points are nullable, while CashOnlyFidelity
        /// is a required int and CashValidityPeriods is free text.
        /// </summary>
        public Nullable<int> CashFromAge { get; set; }
        public Nullable<int> CashToAge { get; set; }
        public Nullable<int> CashGender { get; set; }
        public Nullable<int> CashMinPoint { get; set; }
        public int CashOnlyFidelity { get; set; }
        public string CashValidityPeriods { get; set; }
    }
}
