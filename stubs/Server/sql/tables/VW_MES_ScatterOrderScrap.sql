-- The scrap orders with their quality order, the step and supplier answerable, the part.
create view VW_MES_ScatterOrderScrap as select ss.*, s.Name as SiteName, qo.Number as QualityOrderNumber, qo.NoQualifiedQty,
    r.ProcessStep as DutyProcessStep, r.ProcessStepName as DutyProcessStepName, pt.Name as DutySupplierName, p.Name as PartName
    from MES_ScatterOrderScrap ss left join SYS_Site s on s.Code = ss.SiteCode left join VW_MES_QualityOrder qo on qo.ID = ss.SourceOrderID
    left join MES_ExecutiveOrderRouting r on r.ID = ss.DutyProcessStepID left join Partner pt on pt.Code = ss.DutySupplierCode
    left join Part p on p.Code = ss.PartCode where ss.IsDelete = 0;
