-- Work orders, one row a line: ItemCode/ItemName the line's part; PKHeader_ID: the picking order made for it.
create view VW_OrderHeader_WO as select d.Number, d.OrderType_Code, d.Site_ID, d.Site_Code, d.Site_Name, d.Part_Code as ItemCode, d.Part_Name as ItemName,
    oh.ReqDate, oh.DueDate, oh.ProductionLine_Code, oh.ProductionLine_Name, oh.PrintDate, oh.Remark, oh.PrintCount, oh.PKHeader_ID
    from VW_OrderDetail d join OrderHeader oh on oh.ID = d.OrderHeader_ID;
