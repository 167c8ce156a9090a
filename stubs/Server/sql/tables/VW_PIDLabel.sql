-- Trace labels with their box label, order line and part; PackQty/UnPackQty: the line's pieces packed (Close) and not.
create view VW_PIDLabel as select pl.*, lb.Code as Label_Code, d.Number, d.Site_Code, d.Site_Name, d.Part_Code, d.Part_Name, d.Part_Spec, d.Qty,
    pk.PackQty, d.Qty - pk.PackQty as UnPackQty
    from PIDLabel pl left join Label lb on lb.ID = pl.Label_ID left join VW_OrderDetail d on d.ID = pl.OrderDetail_ID
    left join (select OrderDetail_ID, count(*) as PackQty from PIDLabel where Status = 'Close' group by OrderDetail_ID) pk on pk.OrderDetail_ID = pl.OrderDetail_ID;
