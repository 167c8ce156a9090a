-- Departments of a site.
create table MDC_Department (ID text primary key, DepartmentCode text not null, DepartmentName text not null, SiteCode text not null,
    IsDelete BIT not null default 0);
