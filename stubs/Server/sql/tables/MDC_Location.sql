-- Storage locations (储位) of a warehouse.
create table MDC_Location (ID text not null, LocationCode text primary key, LocationName text not null, WarehouseCode text not null,
    SiteCode text not null, IsDelete BIT not null default 0);
