-- The staff on a work station's shift (MES_ProcessOrder): on (OnTime) and off (OffTime).
create table MES_ProcessOrderStaff (ID text primary key, MID text not null references MES_ProcessOrder(ID), StaffCode text not null, OnTime text not null,
    OffTime text);
