/*
 * Builds a Code First model from the context's DbSet<T> properties and the GetItemForSell_Result
 * complex type. Its associations are declared explicitly in place of the removed pluralizing and
 * cascade-delete conventions. The model is written as EDMX for the SQL Server 2012 manifest and
 * stripped of annotation attributes. It is then given the context's container name and two
 * stored-procedure imports before its three parts are saved to the folder named by the first
 * argument.
 */
namespace DbCashManager.Model
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.ModelConfiguration.Conventions;

    // Build-time generator of the three metadata resources (csdl, ssdl, msl) that the
    // library's connection strings load: describes the model of src/ and writes its parts.
    internal static class Program
    {
        private static void Main(string[] args)
        {
            var builder = new DbModelBuilder();
            // Without these removals, table and set names would be pluralized forms of the class
            // names, and required relationships would get cascade deletes in the storage model.
            builder.Conventions.Remove<PluralizingTableNameConvention>();
            builder.Conventions.Remove<PluralizingEntitySetNameConvention>();
            builder.Conventions.Remove<OneToManyCascadeDeleteConvention>();
            builder.Conventions.Remove<ManyToManyCascadeDeleteConvention>();
            // Any public property whose type is the generic DbSet<T> registers T, so a new entity
            // only needs such a property on the context; properties typed IDbSet<T> or anything
            // else are skipped.
            foreach (var set in typeof(CynerenCashEntities).GetProperties().Where(p => p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(DbSet<>)))
            {
                builder.RegisterEntityType(set.PropertyType.GetGenericArguments()[0]);
            }
            // Registered so that the ReturnType written for the GetItemForSell import names a type
            // that exists in the conceptual schema.
            builder.ComplexType<GetItemForSell_Result>();
            MapAssociations(builder);

            // The provider info fixes the store types for SqlClient and manifest token 2012
            // without opening a connection, so no database is needed to build the metadata.
            var model = builder.Build(new DbProviderInfo("System.Data.SqlClient", "2012"));
            var edmx = new XDocument();
            // The XDocument is read only after the using block, once disposing the writer has
            // flushed everything WriteEdmx wrote.
            using (var writer = edmx.CreateWriter())
            {
                EdmxWriter.WriteEdmx(model, writer);
            }
            // ToList copies the matches first, since removing attributes while Descendants is
            // still being enumerated would disturb that enumeration.
            foreach (var attribute in edmx.Descendants().Attributes().Where(a => a.Name.NamespaceName.EndsWith("customannotation")).ToList())
            {
                attribute.Remove();
            }
            // The first child of each EDMX section is the schema or mapping root that is saved as
            // a file of its own. The namespaces are taken from those elements rather than written
            // out by hand.
            var conceptual = edmx.Descendants().First(e => e.Name.LocalName == "ConceptualModels").Elements().First();
            var storage = edmx.Descendants().First(e => e.Name.LocalName == "StorageModels").Elements().First();
            var mapping = edmx.Descendants().First(e => e.Name.LocalName == "Mappings").Elements().First();
            XNamespace c = conceptual.Name.Namespace, s = storage.Name.Namespace, m = mapping.Name.Namespace;
            var container = conceptual.Element(c + "EntityContainer");
            var containerMapping = mapping.Element(m + "EntityContainerMapping");
            // Both the conceptual container and its mapping take the context class name, so the
            // mapping still points at the renamed container.
            container.SetAttributeValue("Name", nameof(CynerenCashEntities));
            containerMapping.SetAttributeValue("CdmEntityContainer", nameof(CynerenCashEntities));

            // These are the names and order of GetItemForSell's parameters. Barcode and ItemCode
            // become String in the conceptual model and nvarchar(max) in the store, and every
            // other parameter becomes Int64 and bigint.
            var parameters = new[] { "tickNow", "barcode", "itemId", "ItemCode", "defaultPriceGroup", "specificPriceGroupID", "custPriceGroup" };
            // Each function gets three pieces: a FunctionImport in the conceptual container, a
            // non-composable dbo Function in the storage schema, and a mapping between the two.
            // RiorganizeRebuildIndex gets no parameters and no ReturnType.
            foreach (var function in new[] { "GetItemForSell", "RiorganizeRebuildIndex" })
            {
                var import = new XElement(c + "FunctionImport", new XAttribute("Name", function));
                var store = new XElement(s + "Function", new XAttribute("Name", function), new XAttribute("Aggregate", false), new XAttribute("BuiltIn", false),
                    new XAttribute("NiladicFunction", false), new XAttribute("IsComposable", false), new XAttribute("ParameterTypeSemantics", "AllowImplicitConversion"), new XAttribute("Schema", "dbo"));
                if (function == "GetItemForSell")
                {
                    import.SetAttributeValue("ReturnType", $"Collection({conceptual.Attribute("Namespace").Value}.{nameof(GetItemForSell_Result)})");
                    foreach (var name in parameters)
                    {
                        var text = name == "barcode" || name == "ItemCode";
                        import.Add(new XElement(c + "Parameter", new XAttribute("Name", name), new XAttribute("Mode", "In"), new XAttribute("Type", text ? "String" : "Int64")));
                        store.Add(new XElement(s + "Parameter", new XAttribute("Name", name), new XAttribute("Mode", "In"), new XAttribute("Type", text ? "nvarchar(max)" : "bigint")));
                    }
                }
                container.Add(import);
                storage.Add(store);
                containerMapping.Add(new XElement(m + "FunctionImportMapping", new XAttribute("FunctionImportName", function),
                    new XAttribute("FunctionName", $"{storage.Attribute("Namespace").Value}.{function}")));
            }

            // args[0] is the output folder. CreateDirectory does nothing if the folder already
            // exists, and the three files in it are overwritten.
            Directory.CreateDirectory(args[0]);
            conceptual.Save(Path.Combine(args[0], "CynerenCashEntity.csdl"));
            storage.Save(Path.Combine(args[0], "CynerenCashEntity.ssdl"));
            mapping.Save(Path.Combine(args[0], "CynerenCashEntity.msl"));
        }

        /// <summary>
        /// Declares each foreign key explicitly, since many of them don't follow the naming
        /// conventions; for example, Items.VAT is the key column and VAT1 its navigation.
        /// HasRequired pairs with a non-nullable key property and HasOptional with a nullable one.
        /// WithMany() with no argument means the principal has no collection pointing back.
        /// </summary>
        private static void MapAssociations(DbModelBuilder builder)
        {
            builder.Entity<Barcodes>().HasRequired(x => x.Items).WithMany(x => x.Barcodes).HasForeignKey(x => x.ItemId);
            builder.Entity<CashCategories>().HasRequired(x => x.VAT).WithMany().HasForeignKey(x => x.VatID);
            builder.Entity<Items>().HasOptional(x => x.CashCategories).WithMany(x => x.Items).HasForeignKey(x => x.CashCategory);
            builder.Entity<Items>().HasRequired(x => x.VAT1).WithMany().HasForeignKey(x => x.VAT);
            // These are two optional links to ItemVariant, each with its own inverse collection
            // (Items and Items1), so that each key column gets an association of its own.
            builder.Entity<Items>().HasOptional(x => x.ItemVariant).WithMany(x => x.Items).HasForeignKey(x => x.Variant1);
            builder.Entity<Items>().HasOptional(x => x.ItemVariant1).WithMany(x => x.Items1).HasForeignKey(x => x.Variant2);
            // Price and promotion rows point at their item only through ItemID, with no navigation
            // back from the row.
            builder.Entity<Items>().HasMany(x => x.PriceTable).WithRequired().HasForeignKey(x => x.ItemID);
            builder.Entity<Items>().HasMany(x => x.SellPromoDiscount).WithRequired().HasForeignKey(x => x.ItemID);
            builder.Entity<Items>().HasMany(x => x.SellPromoExtraPoint).WithRequired().HasForeignKey(x => x.ItemID);
            builder.Entity<Items>().HasMany(x => x.SellPromoTakeBuy).WithRequired().HasForeignKey(x => x.ItemID);
            builder.Entity<Items>().HasMany(x => x.SellPromoTrigger).WithRequired().HasForeignKey(x => x.ItemID);
            builder.Entity<Items>().HasMany(x => x.SellPromoLastCall).WithRequired().HasForeignKey(x => x.ItemID);
            builder.Entity<Customers>().HasOptional(x => x.PriceGroups).WithMany().HasForeignKey(x => x.PriceGroup);
            builder.Entity<Documents>().HasOptional(x => x.Customers).WithMany(x => x.Documents).HasForeignKey(x => x.CustomerId);
            builder.Entity<Documents>().HasOptional(x => x.TicketsType).WithMany().HasForeignKey(x => x.TicketsTypeID);
            builder.Entity<DocumentLines>().HasRequired(x => x.Documents).WithMany(x => x.DocumentLines).HasForeignKey(x => x.DocumentId);
            builder.Entity<DocumentLines>().HasOptional(x => x.Items).WithMany(x => x.DocumentLines).HasForeignKey(x => x.ItemId);
            builder.Entity<DocumentLines>().HasOptional(x => x.PriceGroups).WithMany().HasForeignKey(x => x.PriceGroupID);
            builder.Entity<DocumentLines>().HasOptional(x => x.ItemVariantLine).WithMany(x => x.DocumentLines).HasForeignKey(x => x.Variant1);
            builder.Entity<DocumentLines>().HasOptional(x => x.ItemVariantLine1).WithMany(x => x.DocumentLines1).HasForeignKey(x => x.Variant2);
            builder.Entity<GroupLines>().HasRequired(x => x.Groups).WithMany(x => x.GroupLines).HasForeignKey(x => x.GroupsID);
            builder.Entity<GroupLines>().HasOptional(x => x.Items).WithMany(x => x.GroupLines).HasForeignKey(x => x.ItemID);
            builder.Entity<ItemVariantLine>().HasRequired(x => x.ItemVariant).WithMany(x => x.ItemVariantLine).HasForeignKey(x => x.ItemVariantID);
            builder.Entity<PLUTable>().HasRequired(x => x.Items).WithMany(x => x.PLUTable).HasForeignKey(x => x.ItemID);
            builder.Entity<PLUTable>().HasRequired(x => x.Balances).WithMany(x => x.PLUTable).HasForeignKey(x => x.BalanceID);
        }
    }
}
