-- Work centres (工作中心) of a site.
create table MDC_WorkCenter (ID text primary key, WorkCenterCode text not null, WorkCenterName text not null, SiteCode text not null,
    IsDelete BIT not null default 0);
