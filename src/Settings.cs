/*
 * Settings entity; this part of the partial class declares only the long ID key.
 */
namespace DbCashManager
{
    public partial class Settings
    {
        public long ID { get; set; }
    }
}
