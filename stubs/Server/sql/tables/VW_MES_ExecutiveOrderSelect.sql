-- The steps of open executive orders with what is still to be made into tickets: EOQty the order's quantity, CreateQty the tickets'.
-- ID is the executive order's (a new ticket's ExecutiveOrderID).
create view VW_MES_ExecutiveOrderSelect as select eo.ID, eo.Number, eo.Number as ExecutiveOrderNumber, r.ProcessStep, eo.PartCode,
    p.Name as PartName, p.Spec as PartSpec, eo.SiteCode, s.Name as SiteName, eo.Qty as EOQty,
    (select ifnull(sum(so.Qty), 0) from MES_ScatterOrder so where so.ExecutiveOrderID = eo.ID and so.ProcessStep = r.ProcessStep
        and so.IsDelete = 0) as CreateQty,
    r.ID as RoutingDetailID, r.ProcessStepCode, r.ProcessStepName, r.ProcessType, r.IsProcessCheck, r.ReportWorkMethod,
    eo.EndDate as PlanEndDate, eo.CreateDate, null as OutsourceSupplier, null as OutsourceSupplierName, 0 as IsOutsource, 0 as IsDelete
    from MES_ExecutiveOrder eo join MES_ExecutiveOrderRouting r on r.MID = eo.ID left join Part p on p.Code = eo.PartCode
    left join SYS_Site s on s.Code = eo.SiteCode
    where eo.IsDelete = 0 and eo.ExecutiveOrderStatus not in ('Complete', 'Close');
