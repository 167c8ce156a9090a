-- Quality orders (工票质检): a completed ticket's inspection, its qualified quantity; QualityOrderStatus Normal, Remove (reworked),
-- Revoke (revoked: IsDelete).
create table MES_QualityOrder (ID text primary key, Number text not null unique, ScatterOrderID text not null references MES_ScatterOrder(ID),
    QualifiedQty real not null default 0, QualityOrderStatus text not null, IsEnable BIT not null default 1, IsDelete BIT not null default 0,
    CreateUser text, CreateDate text, UpdateUser text, UpdateDate text);
