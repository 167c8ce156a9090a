-- Each PID with its work order's counts: Qty pieces inspected, PackQty packed, UnPackQty not yet.
create view VW_WMS_PID_Label as select d.PID, d.Number, d.ExecutiveOrderNumber, d.Status, d.SiteCode, d.PartCode, p.Name as PartName,
    p.Spec as PartSpec, (select count(1) from WMS_PID x where x.ExecutiveOrderNumber = d.ExecutiveOrderNumber) as Qty,
    (select count(1) from WMS_PID x where x.ExecutiveOrderNumber = d.ExecutiveOrderNumber and x.Status <> 'New') as PackQty,
    (select count(1) from WMS_PID x where x.ExecutiveOrderNumber = d.ExecutiveOrderNumber and x.Status = 'New') as UnPackQty
    from WMS_PID d left join Part p on p.Code = d.PartCode;
