/*
 * A department row with two keys, ID and DepartmentId, optional flags named for tickets and ticket
 * discounts, and an optional update stamp.
 */
namespace DbCashManager
{
    using System;
    
    public partial class Departments
    {
        public long ID { get; set; }
        public int DepartmentId { get; set; }
        public string Department { get; set; }
        public Nullable<bool> EnabledTicket { get; set; }
        public Nullable<bool> EnabledTicketDiscount { get; set; }
        public Nullable<long> UpdateDate { get; set; }
    }
}
