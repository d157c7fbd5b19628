/*
 * Price group entity with just its ID, which prices, customers and document lines reference.
 */
namespace DbCashManager
{
    public partial class PriceGroups
    {
        public long ID { get; set; }
    }
}
