-- Orders: Number, type, site, partner (supplier or customer), the order it follows (LinkOrder_ID: the work order of a picking
-- order, the sales order of a ship notice, ...), its location (Loc_Code), production line, the picking order made for a work order
-- (PKHeader_ID), ship-to, status, prints, dates; IsClose: done.
create table OrderHeader (ID text primary key, Number text not null unique, OrderType_Code text, Site_ID text not null, Partner_ID text,
    LinkOrder_ID text, Ref text, Loc_Code text, ProductionLine_Code text, ProductionLine_Name text, PKHeader_ID text, ShipTo text, Status text,
    PrintCount integer not null default 0, PrintDate text, Remark text, OrderDate text, ReqDate text, DueDate text,
    IsClose BIT not null default 0, IsEnable BIT not null default 1, CreateUser text, CreateDate text, UpdateUser text, UpdateTime text,
    OrderType_ID text, Loc_ID text, EffDate text, ExpDate text);
-- 008 names an order's type and location by ID (OrderType_ID, Loc_ID), the other parts by code: each gets the other.
create trigger OrderHeader_Keys after insert on OrderHeader begin
    update OrderHeader set OrderType_Code = ifnull(new.OrderType_Code, (select Code from OrderType where ID = new.OrderType_ID)),
        OrderType_ID = ifnull(new.OrderType_ID, (select ID from OrderType where Code = new.OrderType_Code)),
        Loc_Code = ifnull((select Code from Loc where ID = new.Loc_ID), new.Loc_Code),
        Loc_ID = ifnull(new.Loc_ID, (select ID from Loc where Code = new.Loc_Code and Site_ID = new.Site_ID)) where ID = new.ID;
end;
create trigger OrderHeader_Loc after update of Loc_ID on OrderHeader begin
    update OrderHeader set Loc_Code = (select Code from Loc where ID = new.Loc_ID) where ID = new.ID;
end;
