create table CntLoc (ID text primary key, CntHeader_ID text not null, Loc_ID text not null, Status text not null, Msg text, UpdateUser text, UpdateDate text);
