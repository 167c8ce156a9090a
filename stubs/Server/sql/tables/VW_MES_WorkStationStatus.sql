-- Each work station with the ticket started there (if any).
create view VW_MES_WorkStationStatus as select ws.WorkStationCode, ws.WorkStationName, ws.SiteCode, so.ID as ScatterOrderID,
    so.Number as ScatterOrderNumber, so.ScatterOrderStatus, null as ProcessOrderID, null as ProcessDate, null as ShiftCode
    from MDC_WorkStation ws left join MES_ScatterOrder so on so.WorkStationID = ws.ID and so.ScatterOrderStatus = 'Start' and so.IsDelete = 0;
