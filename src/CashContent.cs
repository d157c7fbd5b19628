/*
 * Snapshot of drawer contents split by tender (cash, POS, ticket, coupon, fidelity, credit) plus a
 * total. It also keeps markers for the last variation, operation and reset.
 */
namespace DbCashManager
{
    public partial class CashContent
    {
        public long ID { get; set; }
        public double Cash { get; set; }
        public double Pos { get; set; }
        public double Ticket { get; set; }
        public double Coupon { get; set; }
        public double Fidelity { get; set; }
        public double Credit { get; set; }
        public double Total { get; set; }
        /// <summary>
        /// Each Last* long is paired with a string date column for the same event.
        /// </summary>
        public long LastVariation { get; set; }
        public string LastVariationDate { get; set; }
        public long LastOperation { get; set; }
        public string LastOperationDate { get; set; }
        public long LastReset { get; set; }
        public string LastResetDate { get; set; }
    }
}
