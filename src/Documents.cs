/*
 * Header of a sales document. It holds the code, type, date, item and row counts, discounts,
 * totals, the closed flag, an optional customer and audit stamps. It also splits payment by
 * tender, tracks void, revert, open-bill and invoice or pre-bill flags, and stores fidelity,
 * coupon and ticket details. It owns its lines and optionally links to a customer and a ticket
 * type.
 */
namespace DbCashManager
{
    using System;
    using System.Collections.Generic;
    
    public partial class Documents
    {
        public Documents()
        {
            // Starts the lines collection empty, so lines can be added to a new document straight
            // away.
            this.DocumentLines = new HashSet<DocumentLines>();
        }
    
        public long ID { get; set; }
        public string Code { get; set; }
        public int Type { get; set; }
        /// <summary>
        /// Date, CreationDate and UpdateDate are long values, not DateTime.
        /// </summary>
        public long Date { get; set; }
        public int TotalItems { get; set; }
        public int TotalRow { get; set; }
        public double TotalDiscount { get; set; }
        public double TotalNoVat { get; set; }
        public double Total { get; set; }
        public bool Closed { get; set; }
        public Nullable<long> CustomerId { get; set; }
        public string Info { get; set; }
        public string CreatedBy { get; set; }
        public long CreationDate { get; set; }
        public long UpdateDate { get; set; }
        public string UpdateBy { get; set; }
        /// <summary>
        /// Every payment and cash amount from here on is nullable, so an amount that was never
        /// recorded stays null instead of reading as zero.
        /// </summary>
        public Nullable<double> TotalToPaid { get; set; }
        public Nullable<double> PaymentCash { get; set; }
        public Nullable<double> PaymentPos { get; set; }
        public Nullable<double> PaymentTicket { get; set; }
        public Nullable<double> PaymentTicketCollected { get; set; }
        public Nullable<double> PaymentCoupon { get; set; }
        public Nullable<double> PaymentFidelity { get; set; }
        public Nullable<double> Credits { get; set; }
        public Nullable<double> CashIn { get; set; }
        public Nullable<double> CashOut { get; set; }
        public Nullable<double> Quotations { get; set; }
        public Nullable<bool> Reverted { get; set; }
        public Nullable<int> OpenBill { get; set; }
        public Nullable<int> TotalPoint { get; set; }
        /// <summary>
        /// Row-level and header-level discount totals are kept separately from TotalDiscount, and
        /// both are optional.
        /// </summary>
        public Nullable<double> TotalDiscountRow { get; set; }
        public Nullable<double> TotalDiscountHeader { get; set; }
        public Nullable<bool> TicketForInvoice { get; set; }
        public Nullable<bool> TicketForPreBill { get; set; }
        public Nullable<bool> IsVoid { get; set; }
        public string FidelityCard { get; set; }
        /// <summary>
        /// Coupons is held as one string on the header, just as a string on each line.
        /// </summary>
        public string Coupons { get; set; }
        /// <summary>
        /// TicketsTypeID, TicketsNumber and TicketSingleValue describe ticket payment together, and
        /// TicketsType is the navigation for the type.
        /// </summary>
        public Nullable<long> TicketsTypeID { get; set; }
        public Nullable<int> TicketsNumber { get; set; }
        public Nullable<double> TicketSingleValue { get; set; }
        /// <summary>
        /// Paied* flags are nullable booleans for each tender, separate from the amounts above.
        /// </summary>
        public Nullable<bool> PaiedCash { get; set; }
        public Nullable<bool> PaiedPos { get; set; }
        public Nullable<bool> PaiedTicket { get; set; }
    
        public virtual Customers Customers { get; set; }
        public virtual ICollection<DocumentLines> DocumentLines { get; set; }
        public virtual TicketsType TicketsType { get; set; }
    }
}
