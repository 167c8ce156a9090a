-- A box with its names and the packing state of its executive order: Qty to make, PackQty packed (PIDs in a box), UnPackQty left.
create view VW_WMS_PrintMaster as select pm.*, s.SiteName, p.PartName, p.PartSpec, eo.Qty,
    (select count(*) from WMS_PID_Label x join WMS_PrintMaster xm on xm.Number = x.Number
        where xm.ExecutiveOrderNumber = pm.ExecutiveOrderNumber and x.Status in ('Open', 'Close')) as PackQty
    from WMS_PrintMaster pm left join MDC_Site s on s.SiteCode = pm.SiteCode left join MDC_Part p on p.PartCode = pm.PartCode
    left join MES_ExecutiveOrder eo on eo.Number = pm.ExecutiveOrderNumber;
