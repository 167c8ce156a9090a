-- Each PID with its work order's counts: Qty pieces inspected, PackQty packed, UnPackQty not yet. FuncType: the box's move type,
-- or, while a box that pieces were taken out of is open again, that of the extraction (WMS_PIDExtract).
create view VW_WMS_PID_Label as select d.PID, d.Number, d.ExecutiveOrderNumber, d.Status, d.SiteCode, d.PartCode, p.Name as PartName,
    p.Spec as PartSpec, (select count(1) from WMS_PID x where x.ExecutiveOrderNumber = d.ExecutiveOrderNumber) as Qty,
    (select count(1) from WMS_PID x where x.ExecutiveOrderNumber = d.ExecutiveOrderNumber and x.Status <> 'New') as PackQty,
    (select count(1) from WMS_PID x where x.ExecutiveOrderNumber = d.ExecutiveOrderNumber and x.Status = 'New') as UnPackQty,
    case when b.Status = 'Open' then ifnull((select max(e.FuncType) from WMS_PIDExtract e where e.Number = b.Number), b.FuncType)
    else b.FuncType end as FuncType, b.LabelID, b.SNP, s.Name as SiteName, w.WarehouseName,
    (select ListBoxDetailName from SYS_ListBoxDetail where ListBoxDetailID = 'WMS_MoveType' and ListBoxDetailCode = b.FuncType) as MoveName
    from WMS_PID d left join Part p on p.Code = d.PartCode left join WMS_PrintMaster b on b.Number = d.Number
    left join SYS_Site s on s.Code = d.SiteCode left join WMS_Label l on l.LabelID = b.LabelID
    left join MDC_Location loc on loc.LocationCode = l.LocationCode left join MDC_Warehouse w on w.WarehouseCode = loc.WarehouseCode;
