/*
 * Customer master record with tax codes, postal and contact details, bank and SDI code, audit
 * stamps and optional price group, payment, gender, birth date, external code and points. It links
 * to one price group and collects the documents issued to the customer.
 */
namespace DbCashManager
{
    using System;
    using System.Collections.Generic;
    
    public partial class Customers
    {
        public Customers()
        {
            // Starts the Documents set empty, so a new customer has a usable collection before any
            // document is attached.
            this.Documents = new HashSet<Documents>();
        }
    
        public long ID { get; set; }
        public string Customer { get; set; }
        public string FiscalCode { get; set; }
        public string VatNumber { get; set; }
        /// <summary>
        /// Optional. When it is null, the customer has no price group of its own; the PriceGroups
        /// navigation below carries the linked record.
        /// </summary>
        public Nullable<long> PriceGroup { get; set; }
        public string IBAN { get; set; }
        public string Country { get; set; }
        public string Province { get; set; }
        public string City { get; set; }
        public string Address { get; set; }
        public string AddressNo { get; set; }
        public string PostalCode { get; set; }
        public string Email { get; set; }
        public string Fax { get; set; }
        public string Tel { get; set; }
        public string Cell { get; set; }
        public string WebSite { get; set; }
        public string Bank { get; set; }
        public string SdiCode { get; set; }
        public string CreatedBy { get; set; }
        /// <summary>
        /// Creation and update times are kept as long values, and each is paired with the user name
        /// in CreatedBy or UpdateBy.
        /// </summary>
        public long CreationDate { get; set; }
        public string UpdateBy { get; set; }
        public long UpdateDate { get; set; }
        public string Pec { get; set; }
        public Nullable<int> JuridicalEntity { get; set; }
        public Nullable<long> DefaultPayment { get; set; }
        public Nullable<int> Genders { get; set; }
        /// <summary>
        /// BirthDate uses the same long encoding as the other date fields, but it is nullable, so
        /// it can be left unset.
        /// </summary>
        public Nullable<long> BirthDate { get; set; }
        public string ExternalID { get; set; }
        /// <summary>
        /// CodeToShow and CodeType are both optional and sit next to ExternalID as alternative
        /// identifiers for the customer.
        /// </summary>
        public string CodeToShow { get; set; }
        public Nullable<int> CodeType { get; set; }
        public Nullable<long> Points { get; set; }
    
        public virtual PriceGroups PriceGroups { get; set; }
        public virtual ICollection<Documents> Documents { get; set; }
    }
}
