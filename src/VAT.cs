/*
 * VAT rate; the example stores a Value of 22 and prints it followed by %.
 */
namespace DbCashManager
{
    public partial class VAT
    {
        public long ID { get; set; }
        public double Value { get; set; }
    }
}
