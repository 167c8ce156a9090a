-- Transfers (label moves): Number, movement type, site, target location and pallet, request; open until closed or cancelled.
create table TransHeader (ID text primary key, Number text not null unique, MoveType_ID text not null, Site_ID text, ToLoc_ID text,
    Packlabel_ID text, Req text, Remark text, IsClose BIT not null default 0, IsCancel BIT not null default 0, UpdateUser text, UpdateTime text);
