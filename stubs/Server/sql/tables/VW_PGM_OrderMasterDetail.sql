create view VW_PGM_OrderMasterDetail as select d.ID, d.Number, d.Line, m.FuncType, m.SiteCode, s.SiteName, m.OrderDate, m.PlanDate,
    d.PartCode, p.PartName, p.PartSpec, d.LineStatus,
    case when d.PrintedQty < d.OrderQty then '未完成' when d.PrintedQty = d.OrderQty then '已完成' else '超额完成' end as CompleteStatus,
    d.OrderQty, d.PrintedQty, max(d.OrderQty - d.PrintedQty, 0) as CurrPrintQty, d.SNP, d.Lot, d.VendLot, d.Ref, d.Weight, d.PrintDate,
    d.PrintCreateDate
    from PGM_OrderDetail d join PGM_OrderMaster m on m.Number = d.Number left join MDC_Site s on s.SiteCode = m.SiteCode
    left join MDC_Part p on p.PartCode = d.PartCode where m.IsDelete = 0;
