-- The completed tickets that no quality order inspects yet (待质检).
create view VW_MES_QualityOrderNO as select null as ID, so.ID as OldScatterOrderID, null as Number, so.Number as ScatterOrderNumber,
    null as QualityOrderStatus, so.PartCode, so.PartName, so.SiteCode, so.SiteName, so.PartSpec, so.CreateDate, so.ProcessStep, so.ProcessStepCode,
    so.ProcessStepName, so.ProcessType as ProcessTypeName, so.ScatterOrderStatus, so.Qty, so.OKQty as ScatterOrderOKQty, so.NGQty as ScatterOrderNGQty
    from VW_MES_ScatterOrder so where so.ScatterOrderStatus = 'Complete' and so.IsDelete = 0
        and not exists (select 1 from MES_QualityOrder qo where qo.ScatterOrderID = so.ID and qo.IsDelete = 0);
