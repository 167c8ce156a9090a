-- A packed PID with its box (VW_WMS_PrintMaster), the name of its move type and the warehouse of its box label.
create view VW_WMS_PID_Label as select pl.ID, pl.PID, pl.Number, pl.FuncType, pm.LabelID, pl.Status, pm.SiteCode, pm.SiteName, pm.PartCode,
    pm.PartName, pm.PartSpec, pm.ExecutiveOrderNumber, pm.SNP, pm.Qty, pm.PackQty, pm.Qty - pm.PackQty as UnPackQty,
    (select ListBoxDetailName from SYS_ListBoxDetail where ListBoxDetailID = 'WMS_MoveType' and ListBoxDetailCode = pl.FuncType) as MoveName,
    w.WarehouseName, pl.CreateUser, pl.CreateDate
    from WMS_PID_Label pl join VW_WMS_PrintMaster pm on pm.Number = pl.Number left join WMS_Label l on l.LabelID = pm.LabelID
    left join MDC_Location loc on loc.LocationCode = l.LocationCode left join MDC_Warehouse w on w.WarehouseCode = loc.WarehouseCode;
