-- The pieces a PID registration (MES_PIDRegister) holds.
create table MES_PIDRegisterDetail (ID text primary key, MID text not null references MES_PIDRegister(ID), PID text not null, PartCode text, Qty real not null default 1);
