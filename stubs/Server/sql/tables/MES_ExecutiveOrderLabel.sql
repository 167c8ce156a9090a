-- The labels of an executive order's pieces (Code: the piece's trace code, PID).
create table MES_ExecutiveOrderLabel (ID text primary key, MID text not null references MES_ExecutiveOrder(ID), PID text not null unique, Code text not null,
    Qty real not null default 1, CreateUser text, CreateDate text);
