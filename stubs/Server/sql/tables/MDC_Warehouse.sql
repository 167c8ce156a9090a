-- Warehouses of a site.
create table MDC_Warehouse (WarehouseCode text primary key, WarehouseName text not null, SiteCode text not null);
