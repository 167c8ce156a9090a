-- The warehouses a user may use.
create table MDC_WarehouseValid (UserID text not null, WarehouseCode text not null, primary key (UserID, WarehouseCode));
