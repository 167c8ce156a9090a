-- A scrap order's lines: quantity, lot, the defect (list box MES_NGReason) and why it is scrapped (MES_ScarpReason).
create table MES_ScatterOrderScrapDetail (ID text primary key, MID text not null references MES_ScatterOrderScrap(ID), Line integer not null,
    ScarpQty real not null default 0, ScarpLot text, NGReason text, ScarpReason text, IsEnable BIT not null default 1, IsDelete BIT not null default 0,
    CreateUser text, CreateDate text, UpdateUser text, UpdateDate text);
