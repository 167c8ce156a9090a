-- The tickets a patrol order checks.
create table MES_PatrolOrderDetail (ID text primary key, MID text not null references QCS_CheckOrder(ID), ScatterOrderID text not null);
