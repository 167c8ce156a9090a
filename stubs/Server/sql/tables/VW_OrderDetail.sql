-- Order lines with their order's number, type, site, partner, dates and state, and the part.
create view VW_OrderDetail as select od.*, oh.Number, oh.OrderType_Code, oh.OrderType_Name, oh.Site_ID, oh.Site_Code, oh.Site_Name,
    oh.Partner_ID, oh.Partner_Code, oh.Partner_Name, oh.LinkOrder_ID, oh.LinkOrder_Number, oh.OrderDate, oh.ReqDate, oh.DueDate,
    p.Code as Part_Code, p.Name as Part_Name, p.Spec as Part_Spec, p.PartCate_Code, p.PartCate_Name
    from OrderDetail od join VW_OrderHeader oh on oh.ID = od.OrderHeader_ID join Part p on p.ID = od.Part_ID;
