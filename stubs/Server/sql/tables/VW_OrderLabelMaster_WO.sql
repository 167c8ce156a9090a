-- The open order lines that get labels (FrmOrderLabelMaster): the part's pack (SNP) and storage location at the site, the quantity
-- of the line's labels that are not voided (status '99'), and what is left to print (CurrPrintQty); DueDate and FiFoDate: the line's
-- due date, else the order's.
create view VW_OrderLabelMaster_WO as select od.ID, od.OrderHeader_ID, od.OrderType_Code, od.Number, od.Site_ID, od.Site_Code, od.Site_Name,
    od.Partner_ID, ifnull(od.DueDate, oh.DueDate) as DueDate, od.Line, od.Part_ID, od.Part_Code, od.Part_Name, ps.SLoc as LocCode,
    ps.SLoc_Name as LocName, od.Ref, od.Lot,
    ifnull(ps.SNP, 0) as SNP, a.Qty as AlreadyPrintQty, getdate() as PrintDate, od.Qty, a.Labels as CurrLabelQty,
    ifnull(od.DueDate, oh.DueDate) as FiFoDate, max(od.Qty - a.Qty, 0) as CurrPrintQty
    from VW_OrderDetail od join OrderHeader oh on oh.ID = od.OrderHeader_ID
    left join VW_PartSite ps on ps.Part_ID = od.Part_ID and ps.Site_ID = od.Site_ID
    join (select d.ID, ifnull(sum(l.Qty), 0) as Qty, count(l.ID) as Labels from OrderDetail d left join OrderLabel ol on ol.OrderDetail_ID = d.ID
        left join VB_Label l on l.ID = ol.Label_ID and l.LabelStatus_Code <> '99' group by d.ID) a on a.ID = od.ID
    where od.IsClose = 0;
