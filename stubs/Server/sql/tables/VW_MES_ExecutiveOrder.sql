create view VW_MES_ExecutiveOrder as select eo.*, s.SiteName, p.PartName, p.PartSpec,
    max(eo.Qty - eo.PrintedQty, 0) as CurrPrintQty
    from MES_ExecutiveOrder eo left join MDC_Site s on s.SiteCode = eo.SiteCode left join MDC_Part p on p.PartCode = eo.PartCode;
