-- PID registrations (PID登记) of a check group: a piece (PID) of a part and its check flags.
create table MES_PIDRegister (ID text primary key, Number text not null unique, CheckGroup text not null, SiteCode text not null, PID text, PartCode text,
    Remark text, IsND BIT not null default 0, IsGL BIT not null default 0, IsCPWD BIT not null default 0, IsJWGZ BIT not null default 0,
    IsZRGZ BIT not null default 0, IsTY BIT not null default 0, IsDelete BIT not null default 0, CreateUser text, CreateDate text, UpdateUser text, UpdateDate text);
