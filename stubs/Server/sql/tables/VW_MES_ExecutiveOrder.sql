create view VW_MES_ExecutiveOrder as select eo.*, p.Name as PartName, p.Spec as PartSpec, s.Name as SiteName,
    1 as Line, eo.Number as WorkorderNumber, null as WorkorderType, null as DepartmentCode, null as DepartmentName,
    null as PlanProduceLineName, eo.BeginDate as OrderDate, null as Lot, p.SNP, eo.PrintQty as PrintedQty,
    max(eo.Qty - eo.PrintQty, 0) as CurrPrintQty, 0 as Weight, 'EO' as FuncType
    from MES_ExecutiveOrder eo left join Part p on p.Code = eo.PartCode left join SYS_Site s on s.Code = eo.SiteCode;
