-- The product labels (PID) made for an executive order (MID).
create table MES_ExecutiveOrderLabel (ID text primary key, MID text not null, PID text not null unique, Code text);
