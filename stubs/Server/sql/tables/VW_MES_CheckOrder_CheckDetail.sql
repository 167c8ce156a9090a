-- The items of process and device checks, with their check (Number, PID or device, ticket, group, counts).
create view VW_MES_CheckOrder_CheckDetail as select i.*, o.Number, o.PID, o.DeviceCode, o.ScatterOrderID, o.CheckGroupType, o.OKQty, o.NGQty
    from MES_CheckOrderDetail i join MES_CheckOrder o on o.ID = i.MID;
