-- Toolings (工装) of a site.
create table MDC_Tooling (ID text not null, DeviceCode text primary key, DeviceName text not null, SiteCode text not null,
    IsDelete BIT not null default 0);
