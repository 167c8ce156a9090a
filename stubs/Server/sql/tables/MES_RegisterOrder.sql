-- Registrations (登记) at a work station: a staff member's or device's (RegisterType) status (RegisterStatus, e.g. On) on a ticket.
create table MES_RegisterOrder (ID text primary key, ScatterOrderID text references MES_ScatterOrder(ID), WorkStationCode text not null, RegisterType text not null,
    RegisterCode text not null, RegisterStatus text, RegisterTime text, IsEnable BIT not null default 1, IsDelete BIT not null default 0,
    CreateUser text, CreateDate text, UpdateUser text, UpdateDate text);
