-- Each work station with the ticket started there (if any) and its latest shift (if any; ProcessOrderType Open or Close).
create view VW_MES_WorkStationStatus as select ws.WorkStationCode, ws.WorkStationName, ws.SiteCode, so.ID as ScatterOrderID,
    so.Number as ScatterOrderNumber, so.ScatterOrderStatus, po.ID as ProcessOrderID, po.ProcessDate, po.ShiftCode, sh.ShiftName, po.ProcessOrderType
    from MDC_WorkStation ws left join MES_ScatterOrder so on so.WorkStationID = ws.ID and so.ScatterOrderStatus = 'Start' and so.IsDelete = 0
    left join MES_ProcessOrder po on po.ID = (select ID from MES_ProcessOrder where WorkStationCode = ws.WorkStationCode order by CreateDate desc, rowid desc limit 1)
    left join MDC_Shift sh on sh.ShiftCode = po.ShiftCode and sh.SiteCode = ws.SiteCode;
