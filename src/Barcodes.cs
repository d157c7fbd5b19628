/*
 * One barcode for an item, with its type, unit, multiplier and a flag for the primary code. The
 * Items navigation property sits alongside the ItemId column.
 */
namespace DbCashManager
{
    using System;
    
    public partial class Barcodes
    {
        public long ID { get; set; }
        public long ItemId { get; set; }
        public string Barcode { get; set; }
        public int Type { get; set; }
        public int UM { get; set; }
        public int Multiplier { get; set; }
        public bool PrimaryBarcode { get; set; }
        public long UpdateDate { get; set; }
    
        public virtual Items Items { get; set; }
    }
}
