-- Work orders, one row a line: ItemCode/ItemName the order's product (its line of type WO, else its first line); PKHeader_ID: the
-- picking order made for it.
create view VW_OrderHeader_WO as select d.Number, d.OrderType_Code, d.Site_ID, d.Site_Code, d.Site_Name, w.Part_Code as ItemCode, w.Part_Name as ItemName,
    oh.ReqDate, oh.DueDate, oh.ProductionLine_Code, oh.ProductionLine_Name, oh.PrintDate, oh.Remark, oh.PrintCount, oh.PKHeader_ID
    from VW_OrderDetail d join OrderHeader oh on oh.ID = d.OrderHeader_ID
    join VW_OrderDetail w on w.ID = (select x.ID from OrderDetail x where x.OrderHeader_ID = oh.ID order by x.Type = 'WO' desc, x.Line limit 1);
