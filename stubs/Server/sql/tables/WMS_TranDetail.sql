-- A document's part lines: each part scanned, its site, and the quantity and boxes (labels) of it.
create table WMS_TranDetail (Number text not null, FuncType text not null, Line integer not null, SiteCode text, PartCode text not null,
    Qty real not null default 0, QtyBox integer not null default 0, CreateUser text, CreateDate text, primary key (Number, FuncType, Line));
