-- A check order with its counts: products checked (CheckOrderQty), passed (OKQty), failed (NGQty).
create view VW_QCS_CheckOrder as select o.*, p.Name as PartName, p.Spec as PartSpec, s.Name as SiteName, so.Number as ScatterorderNumber,
    eo.Number as ExecutiveOrderNumber,
    (select count(*) from MES_PatrolOrderDetailPID c where c.MID = o.ID and c.CheckStatus = 'Checked') as CheckOrderQty,
    (select count(*) from MES_PatrolOrderDetailPID c where c.MID = o.ID and c.CheckStatus = 'Checked' and c.CheckResult = 1) as OKQty,
    (select count(*) from MES_PatrolOrderDetailPID c where c.MID = o.ID and c.CheckStatus = 'Checked' and c.CheckResult = 0) as NGQty
    from QCS_CheckOrder o left join Part p on p.Code = o.PartCode left join SYS_Site s on s.Code = o.SiteCode
    left join MES_ScatterOrder so on so.ID = o.ScatterOrderID left join MES_ExecutiveOrder eo on eo.ID = so.ExecutiveOrderID;
