-- Suspensions (生产暂停): a ticket started at a work station paused (SuspendType WorkStation) by a staff member's card.
create table MES_SuspendOrder (ID text primary key, SuspendType text not null, WorkStationCode text not null, ScatterOrderID text references MES_ScatterOrder(ID),
    StaffCode text not null, SuspendOrderStatus text not null, CreateUser text, CreateDate text);
