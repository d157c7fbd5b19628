/*
 * A coupon with code, value, optional validity window and minimum total. It also holds the ticket
 * that produced it and the ticket that consumed it.
 */
namespace DbCashManager
{
    using System;
    
    public partial class CouponsToSend
    {
        public long ID { get; set; }
        public string Code { get; set; }
        public long CreationDate { get; set; }
        public Nullable<long> ValidFrom { get; set; }
        public Nullable<long> ValidTo { get; set; }
        public double Value { get; set; }
        public Nullable<double> MinTotal { get; set; }
        public string TicketNoProducer { get; set; }
        /// <summary>
        /// Nullable, so a coupon whose consumed state was never set can be told apart from one
        /// explicitly marked false.
        /// </summary>
        public Nullable<bool> Consumed { get; set; }
        public string TicketNoConsumed { get; set; }
    }
}
