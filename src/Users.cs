/*
 * User entity; this part of the partial class declares only the long ID key.
 */
namespace DbCashManager
{
    public partial class Users
    {
        public long ID { get; set; }
    }
}
