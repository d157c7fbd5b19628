-- The stored procedures that the context calls (CynerenCashEntities.GetItemForSell and
-- RiorganizeRebuildIndex). Run each batch, split at the GO lines, after the tables are made.
CREATE PROCEDURE [dbo].[GetItemForSell]
    @tickNow bigint, @barcode nvarchar(max), @itemId bigint, @ItemCode nvarchar(max),
    @defaultPriceGroup bigint, @specificPriceGroupID bigint, @custPriceGroup bigint
AS
SET NOCOUNT ON;
SELECT i.ID, i.ItemCode, i.Description, i.UM, i.VAT AS VatId, v.Value AS VatValue, i.CashCategory,
    i.CashCategoryOrder, i.State, i.Type, i.Promo, i.SellType,
    CAST(COALESCE(pt.Price, 0) AS float) AS DefaultPrice,
    CAST(COALESCE(pt.PriceGroupID, @defaultPriceGroup, 0) AS bigint) AS PriceGroupID,
    d.PricePromo,
    CAST(COALESCE(t.Take, 0) AS int) AS Take,
    CAST(COALESCE(t.Buy, 0) AS int) AS Buy,
    CAST(COALESCE(t.OnlyOne, 0) AS bit) AS OnlyOne,
    CAST(COALESCE(e.ExtraPoint, 0) AS int) AS ExtraPoint,
    i.DepartmentID,
    CAST(COALESCE(d.MaxQuantityPromo, 0) AS float) AS MaxQuantityPromo,
    i.Variant1, i.Variant2, s.CashFromAge, s.CashToAge, s.CashGender, s.CashMinPoint,
    CAST(COALESCE(s.CashOnlyFidelity, 0) AS int) AS CashOnlyFidelity,
    s.CashValidityPeriods
FROM [dbo].[Items] i
INNER JOIN [dbo].[VAT] v ON v.ID = i.VAT
LEFT JOIN [dbo].[PriceTable] pt ON pt.ID = (SELECT TOP (1) x.ID FROM [dbo].[PriceTable] x
    WHERE x.ItemID = i.ID AND x.PriceGroupID IN (@specificPriceGroupID, @custPriceGroup, @defaultPriceGroup)
    ORDER BY CASE WHEN x.PriceGroupID = @specificPriceGroupID THEN 1 WHEN x.PriceGroupID = @custPriceGroup THEN 2 ELSE 3 END)
LEFT JOIN [dbo].[SellPromo] s ON s.ID = (SELECT MAX(p.ID) FROM [dbo].[SellPromo] p
    WHERE (p.ValidFrom IS NULL OR p.ValidFrom <= @tickNow) AND (p.ValidTo IS NULL OR p.ValidTo >= @tickNow)
    AND (EXISTS (SELECT 1 FROM [dbo].[SellPromoDiscount] x WHERE x.SellPromoID = p.ID AND x.ItemID = i.ID)
    OR EXISTS (SELECT 1 FROM [dbo].[SellPromoTakeBuy] x WHERE x.SellPromoID = p.ID AND x.ItemID = i.ID)
    OR EXISTS (SELECT 1 FROM [dbo].[SellPromoExtraPoint] x WHERE x.SellPromoID = p.ID AND x.ItemID = i.ID)))
LEFT JOIN [dbo].[SellPromoDiscount] d ON d.ID = (SELECT MAX(x.ID) FROM [dbo].[SellPromoDiscount] x WHERE x.SellPromoID = s.ID AND x.ItemID = i.ID)
LEFT JOIN [dbo].[SellPromoTakeBuy] t ON t.ID = (SELECT MAX(x.ID) FROM [dbo].[SellPromoTakeBuy] x WHERE x.SellPromoID = s.ID AND x.ItemID = i.ID)
LEFT JOIN [dbo].[SellPromoExtraPoint] e ON e.ID = (SELECT MAX(x.ID) FROM [dbo].[SellPromoExtraPoint] x WHERE x.SellPromoID = s.ID AND x.ItemID = i.ID)
WHERE i.ID = CASE WHEN @itemId IS NOT NULL THEN @itemId
    WHEN @ItemCode IS NOT NULL THEN (SELECT TOP (1) x.ID FROM [dbo].[Items] x WHERE x.ItemCode = @ItemCode ORDER BY x.ID)
    ELSE (SELECT TOP (1) x.ItemId FROM [dbo].[Barcodes] x WHERE x.Barcode = @barcode ORDER BY x.ID) END;
GO
CREATE PROCEDURE [dbo].[RiorganizeRebuildIndex]
AS
ALTER INDEX ALL ON [dbo].[CashCategories] REBUILD;
ALTER INDEX ALL ON [dbo].[Items] REBUILD;
ALTER INDEX ALL ON [dbo].[PriceGroups] REBUILD;
ALTER INDEX ALL ON [dbo].[PriceTable] REBUILD;
ALTER INDEX ALL ON [dbo].[VAT] REBUILD;
ALTER INDEX ALL ON [dbo].[Users] REBUILD;
ALTER INDEX ALL ON [dbo].[Balances] REBUILD;
ALTER INDEX ALL ON [dbo].[PLUTable] REBUILD;
ALTER INDEX ALL ON [dbo].[SellPromo] REBUILD;
ALTER INDEX ALL ON [dbo].[SellPromoDiscount] REBUILD;
ALTER INDEX ALL ON [dbo].[SellPromoExtraPoint] REBUILD;
ALTER INDEX ALL ON [dbo].[SellPromoTakeBuy] REBUILD;
ALTER INDEX ALL ON [dbo].[SellPromoTrigger] REBUILD;
ALTER INDEX ALL ON [dbo].[Bag] REBUILD;
ALTER INDEX ALL ON [dbo].[Documents] REBUILD;
ALTER INDEX ALL ON [dbo].[Customers] REBUILD;
ALTER INDEX ALL ON [dbo].[Settings] REBUILD;
ALTER INDEX ALL ON [dbo].[Departments] REBUILD;
ALTER INDEX ALL ON [dbo].[CashContent] REBUILD;
ALTER INDEX ALL ON [dbo].[CashOperations] REBUILD;
ALTER INDEX ALL ON [dbo].[GroupLines] REBUILD;
ALTER INDEX ALL ON [dbo].[Groups] REBUILD;
ALTER INDEX ALL ON [dbo].[Barcodes] REBUILD;
ALTER INDEX ALL ON [dbo].[ImageBuffer] REBUILD;
ALTER INDEX ALL ON [dbo].[CouponsToSend] REBUILD;
ALTER INDEX ALL ON [dbo].[ItemVariant] REBUILD;
ALTER INDEX ALL ON [dbo].[ItemVariantLine] REBUILD;
ALTER INDEX ALL ON [dbo].[TicketsType] REBUILD;
ALTER INDEX ALL ON [dbo].[DocumentLines] REBUILD;
ALTER INDEX ALL ON [dbo].[SellPromoLastCall] REBUILD;
