create view VW_MES_ScatterOrder as select so.*, eo.Number as ExecutiveOrderNumber, eo.SiteCode, s.Name as SiteName, p.Name as PartName,
    p.Spec as PartSpec, eo.EndDate as PlanEndDate, ws.WorkStationCode, ws.WorkStationName, r.ID as RoutingDetailID, r.ProcessStepCode,
    r.ProcessStepName, r.ProcessType, r.IsProcessCheck, r.ReportWorkMethod, d.DeviceName, 0 as IsSinglePieceLabel,
    r.ProcessType as ProcessTypeName
    from MES_ScatterOrder so join MES_ExecutiveOrder eo on eo.ID = so.ExecutiveOrderID left join SYS_Site s on s.Code = eo.SiteCode
    left join Part p on p.Code = so.PartCode left join MDC_WorkStation ws on ws.ID = so.WorkStationID
    left join MES_ExecutiveOrderRouting r on r.MID = so.ExecutiveOrderID and r.ProcessStep = so.ProcessStep
    left join MDC_Device d on d.DeviceCode = so.DeviceCode and d.SiteCode = eo.SiteCode;
