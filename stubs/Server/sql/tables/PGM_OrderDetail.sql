-- The lines of a plan order: LineStatus (list box WMS_LineStatus; 2 = released), the quantity ordered and the labels printed.
create table PGM_OrderDetail (ID text primary key, Number text not null, Line integer not null, PartCode text not null, LineStatus text not null,
    OrderQty real not null default 0, PrintedQty real not null default 0, SNP real not null default 0, Lot text, VendLot text, Ref text,
    Weight real not null default 0, PrintDate text, PrintCreateDate text);
