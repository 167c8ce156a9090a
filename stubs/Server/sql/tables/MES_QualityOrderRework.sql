-- A quality order's rework (返工): the quantity of its non-qualified pieces sent back to the ticket.
create table MES_QualityOrderRework (ID text primary key, MID text not null references MES_QualityOrder(ID), ScatterOrderID text, ReworkQty real not null default 0,
    ReworkDate text, IsEnable BIT not null default 1, IsDelete BIT not null default 0, CreateUser text, CreateDate text);
