/*
 * Ticket type entity, optionally referenced by Documents through TicketsTypeID.
 */
namespace DbCashManager
{
    public partial class TicketsType
    {
        public long ID { get; set; }
    }
}
