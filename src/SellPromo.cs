/*
 * Promotion header. ValidFrom and ValidTo are nullable longs that the example fills with DateTime
 * ticks, and it leaves the remaining fields unset.
 */
namespace DbCashManager
{
    using System;
    
    public partial class SellPromo
    {
        public long ID { get; set; }
        public Nullable<long> ValidFrom { get; set; }
        public Nullable<long> ValidTo { get; set; }
        public Nullable<int> CashFromAge { get; set; }
        public Nullable<int> CashToAge { get; set; }
        public Nullable<int> CashGender { get; set; }
        public Nullable<int> CashMinPoint { get; set; }
        public int CashOnlyFidelity { get; set; }
        public string CashValidityPeriods { get; set; }
    }
}
