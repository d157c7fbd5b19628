/*
 * One drawer movement, recording the change for each tender, the total change, an operation type,
 * free-text info, creation time and operator.
 */
namespace DbCashManager
{
    public partial class CashOperations
    {
        public long ID { get; set; }
        public int OperationType { get; set; }
        public double CashVariation { get; set; }
        public double PosVariation { get; set; }
        public double TicketVariation { get; set; }
        public double CouponVariation { get; set; }
        public double FidelityVariation { get; set; }
        public double CreditVariation { get; set; }
        public double TotalVariation { get; set; }
        public string AdditionalInfo { get; set; }
        /// <summary>
        /// Stored as a long rather than a DateTime, matching the other date columns in these
        /// classes.
        /// </summary>
        public long CreationDate { get; set; }
        public string Operator { get; set; }
    }
}
