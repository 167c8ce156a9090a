-- What a ticket was made from (LinkID: its executive order, or the ticket it carries on).
create table MES_ScatterOrderMap (ID text primary key, ScatterOrderID text not null, LinkID text, IsEnable BIT not null default 1,
    IsDelete BIT not null default 0, CreateUser text, CreateDate text);
