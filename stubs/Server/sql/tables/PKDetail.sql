-- Picking lines: the work order line (WODetail_ID, an OrderDetail) that each picks for.
create table PKDetail (ID text primary key, PKHeader_ID text not null, WODetail_ID text not null, Qty real not null default 0);
