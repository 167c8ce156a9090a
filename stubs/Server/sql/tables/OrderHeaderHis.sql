-- Scans of source documents (FrmOrderScan): accepted or refused, with the reason of a refusal.
create table OrderHeaderHis (ID text primary key, OrderHeader_ID text, Number text not null, MoveType_Code text, Site_ID text,
    IsSuccess BIT not null default 0, Reason text, UpdateUser text, UpdateTime text);
