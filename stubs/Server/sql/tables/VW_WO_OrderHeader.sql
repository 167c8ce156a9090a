-- Work orders (type WO) with their product line (WOOrderDetail_ID), part and quantity, for packing.
create view VW_WO_OrderHeader as select d.Number, d.Site_ID, d.Site_Code, d.ID as WOOrderDetail_ID, d.Part_ID, d.Part_Code, d.Part_Name, d.Qty, d.IsEnable
    from VW_OrderDetail d where d.OrderType_Code = 'WO';
