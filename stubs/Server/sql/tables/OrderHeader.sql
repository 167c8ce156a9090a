-- Orders: Number, type, site, partner (supplier or customer), the order it follows (LinkOrder_ID: the work order of a picking
-- order, the sales order of a ship notice, ...), its location (Loc_Code), production line, the picking order made for a work order
-- (PKHeader_ID), ship-to, status, prints, dates; IsClose: done.
create table OrderHeader (ID text primary key, Number text not null unique, OrderType_Code text not null, Site_ID text not null, Partner_ID text,
    LinkOrder_ID text, Ref text, Loc_Code text, ProductionLine_Code text, ProductionLine_Name text, PKHeader_ID text, ShipTo text, Status text,
    PrintCount integer not null default 0, PrintDate text, Remark text, OrderDate text, ReqDate text, DueDate text,
    IsClose BIT not null default 0, IsEnable BIT not null default 1, CreateUser text, CreateDate text, UpdateUser text, UpdateTime text);
