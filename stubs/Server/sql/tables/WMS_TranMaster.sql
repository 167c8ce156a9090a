-- A label transaction document (单据) of a move type (FuncType): Status Open, Close (submitted) or Cancel.
create table WMS_TranMaster (Number text not null, FuncType text not null, SiteCode text, Location text, Remark text, Req text,
    Status text not null, Effdate text, IsEnable BIT not null default 1, CreateUser text, CreateDate text, UpdateUser text, UpdateDate text,
    primary key (Number, FuncType));
