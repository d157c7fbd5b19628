/*
 * One line of a document. It carries the item, quantity, unit price, VAT, discount, totals with
 * and without VAT, cost, and closed state. It also has optional payment amounts, cash movements,
 * promo data, department, variants and return details. It points to its parent document, the item,
 * the price group and up to two variant lines.
 */
namespace DbCashManager
{
    using System;
    
    public partial class DocumentLines
    {
        public long ID { get; set; }
        public long DocumentId { get; set; }
        /// <summary>
        /// LineType is a plain int, and ItemId is nullable, so a line can exist without an item.
        /// </summary>
        public int LineType { get; set; }
        public Nullable<long> ItemId { get; set; }
        public string Description { get; set; }
        public double Quantity { get; set; }
        public double PriceUnit { get; set; }
        public double VatValue { get; set; }
        public double TotalDiscount { get; set; }
        public double TotalLineNoVat { get; set; }
        public double TotalLine { get; set; }
        public double TotalCost { get; set; }
        public Nullable<long> CashId { get; set; }
        public bool Closed { get; set; }
        public string Info { get; set; }
        public string TicketNo { get; set; }
        /// <summary>
        /// These per-line payment and cash amounts are all nullable, so null means no value was
        /// recorded, as distinct from zero.
        /// </summary>
        public Nullable<double> PaymentCash { get; set; }
        public Nullable<double> PaymentPos { get; set; }
        public Nullable<double> PaymentTicket { get; set; }
        public Nullable<double> PaymentBankCheck { get; set; }
        public Nullable<double> PaymentFidelity { get; set; }
        public Nullable<double> Credits { get; set; }
        public Nullable<double> CashIn { get; set; }
        public Nullable<double> CashOut { get; set; }
        public Nullable<double> Quotations { get; set; }
        public Nullable<double> DiscountPrice { get; set; }
        public Nullable<long> PriceGroupID { get; set; }
        public Nullable<int> ExtraPoint { get; set; }
        public Nullable<long> DepartmentId { get; set; }
        public Nullable<bool> Returned { get; set; }
        public string Coupons { get; set; }
        /// <summary>
        /// Variant1 and Variant2 each have their own navigation, ItemVariantLine and
        /// ItemVariantLine1, because one line can reference two different variant lines.
        /// </summary>
        public Nullable<long> Variant1 { get; set; }
        public Nullable<long> Variant2 { get; set; }
        /// <summary>
        /// Returned, ReturnedQuantity and ReturnedOfLineID are nullable, so lines that are not part
        /// of a return can leave all three unset.
        /// </summary>
        public Nullable<double> ReturnedQuantity { get; set; }
        public Nullable<long> ReturnedOfLineID { get; set; }
    
        public virtual Documents Documents { get; set; }
        public virtual Items Items { get; set; }
        public virtual PriceGroups PriceGroups { get; set; }
        public virtual ItemVariantLine ItemVariantLine { get; set; }
        public virtual ItemVariantLine ItemVariantLine1 { get; set; }
    }
}
