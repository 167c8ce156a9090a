-- Shift groups (班组) of a site.
create table MDC_ShiftGroup (ID text primary key, ShiftGroupCode text not null, ShiftGroupName text not null, SiteCode text not null,
    IsDelete BIT not null default 0);
