-- Devices (equipment) of a site.
create table MDC_Device (ID text primary key, DeviceCode text not null, DeviceName text not null, SiteCode text not null,
    IsDelete BIT not null default 0);
