-- The storage locations bound to an order (008 FrmOrderLoc); IsEnable 0: removed.
create table OrderLoc (ID text primary key, OrderHeader_ID text not null, Loc_ID text, Loc_Code text, IsEnable BIT not null default 1,
    UpdateUser text, UpdateTime text);
