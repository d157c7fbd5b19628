namespace DbCashManager
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Core.EntityClient;
    using System.Data.Entity.Core.Metadata.Edm;
    using System.Data.Entity.Core.Objects;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.SqlServer;

    public partial class CynerenCashEntities : DbContext
    {
        public CynerenCashEntities()
            : base("name=CynerenCashEntities")
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }

        public virtual DbSet<CashCategories> CashCategories { get; set; }
        public virtual DbSet<Items> Items { get; set; }
        public virtual DbSet<PriceGroups> PriceGroups { get; set; }
        public virtual DbSet<PriceTable> PriceTable { get; set; }
        public virtual DbSet<VAT> VAT { get; set; }
        public virtual DbSet<Users> Users { get; set; }
        public virtual DbSet<Balances> Balances { get; set; }
        public virtual DbSet<PLUTable> PLUTable { get; set; }
        public virtual DbSet<SellPromo> SellPromo { get; set; }
        public virtual DbSet<SellPromoDiscount> SellPromoDiscount { get; set; }
        public virtual DbSet<SellPromoExtraPoint> SellPromoExtraPoint { get; set; }
        public virtual DbSet<SellPromoTakeBuy> SellPromoTakeBuy { get; set; }
        public virtual DbSet<SellPromoTrigger> SellPromoTrigger { get; set; }
        public virtual DbSet<Bag> Bag { get; set; }
        public virtual DbSet<Documents> Documents { get; set; }
        public virtual DbSet<Customers> Customers { get; set; }
        public virtual DbSet<Settings> Settings { get; set; }
        public virtual DbSet<Departments> Departments { get; set; }
        public virtual DbSet<CashContent> CashContent { get; set; }
        public virtual DbSet<CashOperations> CashOperations { get; set; }
        public virtual DbSet<GroupLines> GroupLines { get; set; }
        public virtual DbSet<Groups> Groups { get; set; }
        public virtual DbSet<Barcodes> Barcodes { get; set; }
        public virtual DbSet<ImageBuffer> ImageBuffer { get; set; }
        public virtual DbSet<CouponsToSend> CouponsToSend { get; set; }
        public virtual DbSet<ItemVariant> ItemVariant { get; set; }
        public virtual DbSet<ItemVariantLine> ItemVariantLine { get; set; }
        public virtual DbSet<TicketsType> TicketsType { get; set; }
        public virtual DbSet<DocumentLines> DocumentLines { get; set; }
        public virtual DbSet<SellPromoLastCall> SellPromoLastCall { get; set; }

        public virtual ObjectResult<GetItemForSell_Result> GetItemForSell(Nullable<long> tickNow, string barcode, Nullable<long> itemId, string itemCode, Nullable<long> defaultPriceGroup, Nullable<long> specificPriceGroupID, Nullable<long> custPriceGroup)
        {
            var tickNowParameter = tickNow.HasValue ?
                new ObjectParameter("tickNow", tickNow) :
                new ObjectParameter("tickNow", typeof(long));

            var barcodeParameter = barcode != null ?
                new ObjectParameter("barcode", barcode) :
                new ObjectParameter("barcode", typeof(string));

            var itemIdParameter = itemId.HasValue ?
                new ObjectParameter("itemId", itemId) :
                new ObjectParameter("itemId", typeof(long));

            var itemCodeParameter = itemCode != null ?
                new ObjectParameter("ItemCode", itemCode) :
                new ObjectParameter("ItemCode", typeof(string));

            var defaultPriceGroupParameter = defaultPriceGroup.HasValue ?
                new ObjectParameter("defaultPriceGroup", defaultPriceGroup) :
                new ObjectParameter("defaultPriceGroup", typeof(long));

            var specificPriceGroupIDParameter = specificPriceGroupID.HasValue ?
                new ObjectParameter("specificPriceGroupID", specificPriceGroupID) :
                new ObjectParameter("specificPriceGroupID", typeof(long));

            var custPriceGroupParameter = custPriceGroup.HasValue ?
                new ObjectParameter("custPriceGroup", custPriceGroup) :
                new ObjectParameter("custPriceGroup", typeof(long));

            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<GetItemForSell_Result>("GetItemForSell", tickNowParameter, barcodeParameter, itemIdParameter, itemCodeParameter, defaultPriceGroupParameter, specificPriceGroupIDParameter, custPriceGroupParameter);
        }

        public virtual int RiorganizeRebuildIndex()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("RiorganizeRebuildIndex");
        }

        public static bool IsSet
        {
            get { return !string.IsNullOrEmpty(ServerName) && !string.IsNullOrEmpty(Username); }
        }
        public static string ServerName { get; set; }
        public static string Username { get; set; }
        public static string Password { get; set; }
        public static string DbName { get; set; }

        public static string Connectionstring
        {
            get
            {
                EntityConnectionStringBuilder db = new EntityConnectionStringBuilder();
                db.Provider = "System.Data.SqlClient";
                db.Metadata = @"res://*/CynerenCashEntity.csdl|res://*/CynerenCashEntity.ssdl|res://*/CynerenCashEntity.msl";
                
                db.ProviderConnectionString = new System.Data.SqlClient.SqlConnectionStringBuilder()
                {
                    InitialCatalog = DbName,
                    DataSource = ServerName.Split(':').Length > 1 ? $"{ServerName.Split(':')[0]}\\SQLEXPRESS,{ ServerName.Split(':')?[1] ?? "1433"}" : $"{ServerName}\\SQLEXPRESS, 1433",
                    UserID = Username,
                    Password = Password,
                    MultipleActiveResultSets = true
                }.ToString();

                return db.ConnectionString;
            }
        }

        public CynerenCashEntities(bool disableAutoTrack = false, int secondTimeout = 60)
            : base(Connectionstring)
        {
            this.Database.Connection.StateChange += connection_StateChange;
            Database.CommandTimeout = secondTimeout;
            if (disableAutoTrack)
                Configuration.AutoDetectChangesEnabled = false;
        }

        public CynerenCashEntities(bool disableAutoTrack, int secondTimeout, string server = "localhost", string initialCatalog = "CynerenCash", string username = "sa", string password = "<password>")
            : base(new EntityConnectionStringBuilder() { 
                    Provider = "System.Data.SqlClient", 
                    Metadata = @"res://*/CynerenCashEntity.csdl|res://*/CynerenCashEntity.ssdl|res://*/CynerenCashEntity.msl",
                    ProviderConnectionString = new System.Data.SqlClient.SqlConnectionStringBuilder(){
                        InitialCatalog = initialCatalog,
                        DataSource = server.Split(':').Length > 1 ? $"{server.Split(':')[0]}\\SQLEXPRESS,{server.Split(':')?[1] ?? "1433"}" : $"{server}\\SQLEXPRESS, 1433",
                        UserID = username,
                        Password = password,
                        MultipleActiveResultSets = true
                    }.ToString()
            }.ConnectionString)
        {
            Database.Connection.StateChange += connection_StateChange;
            Database.CommandTimeout = secondTimeout;
            if (disableAutoTrack)
                Configuration.AutoDetectChangesEnabled = false;
        }
        
        public static void Init(string serverName, string username, string password, string dbName)
        {
            ServerName = serverName;
            Username = username;
            Password = password;
            DbName = dbName;
        }

        private void connection_StateChange(object sender, System.Data.StateChangeEventArgs e)
        {
            if (e.OriginalState ==  System.Data.ConnectionState.Closed && e.CurrentState == System.Data.ConnectionState.Open)
            {
                using (var command = ((System.Data.Common.DbConnection) sender).CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "SET ARITHABORT ON";
                    command.ExecuteNonQuery();
                }
            }
        }

        internal static class MissingDllHack
        {
            private static SqlProviderServices instance = SqlProviderServices.Instance;
        }
    }
}
