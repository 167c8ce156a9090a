-- The quality orders not revoked, with their ticket; NoQualifiedQty: industrial and material waste; NoQualifiedUsedQty: what of it
-- is not reworked yet.
create view VW_MES_QualityOrder as select q.*, q.NoQualifiedQty - ifnull((select sum(ReworkQty) from MES_QualityOrderRework where MID = q.ID and IsDelete = 0), 0)
    as NoQualifiedUsedQty from (select qo.*, so.Number as ScatterOrderNumber, so.PartCode, so.PartName, so.PartSpec, so.SiteCode, so.SiteName,
        so.ProcessStep, so.ProcessStepCode, so.ProcessStepName, so.ProcessType as ProcessTypeName,
        ifnull((select sum(IndustrialWasteQty) from MES_QualityOrderIndustrial where MID = qo.ID and IsDelete = 0), 0)
            + ifnull((select sum(WasteQty) from MES_QualityOrderWaste where MID = qo.ID and IsDelete = 0), 0) as NoQualifiedQty
        from MES_QualityOrder qo join VW_MES_ScatterOrder so on so.ID = qo.ScatterOrderID where qo.IsDelete = 0) q;
