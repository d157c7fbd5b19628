/*
 * A named, coded group with a type and update stamp, owning its membership lines.
 */
namespace DbCashManager
{
    using System.Collections.Generic;
    
    public partial class Groups
    {
        public Groups()
        {
            // Starts GroupLines empty, so members can be added to a new group directly.
            this.GroupLines = new HashSet<GroupLines>();
        }
    
        public long ID { get; set; }
        public int GroupType { get; set; }
        public string GroupName { get; set; }
        public string GroupCode { get; set; }
        public long UpdateDate { get; set; }
    
        public virtual ICollection<GroupLines> GroupLines { get; set; }
    }
}
