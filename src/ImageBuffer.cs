/*
 * Named binary image stored as a byte array.
 */
namespace DbCashManager
{
    public partial class ImageBuffer
    {
        public long ID { get; set; }
        public string ImageName { get; set; }
        public byte[] ImageSource { get; set; }
    }
}
