/*
 * One membership row placing an optional item into a group, with an update stamp.
 */
namespace DbCashManager
{
    using System;
    
    public partial class GroupLines
    {
        public long ID { get; set; }
        public long GroupsID { get; set; }
        public Nullable<long> ItemID { get; set; }
        public long UpdateDate { get; set; }
    
        public virtual Groups Groups { get; set; }
        public virtual Items Items { get; set; }
    }
}
