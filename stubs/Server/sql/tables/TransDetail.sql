-- A transfer's lines: a part from a location, its quantity and lot (one a label scanned).
create table TransDetail (ID text primary key, TransHeader_ID text not null, Part_ID text, FromLoc_ID text, Qty real not null default 0,
    Lot text, UpdateTime text);
