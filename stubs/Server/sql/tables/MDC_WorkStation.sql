-- Work stations (工位) of a site; ProcessType: the process types worked there.
create table MDC_WorkStation (ID text primary key, WorkStationCode text not null unique, WorkStationName text not null, SiteCode text not null,
    ProcessType text, IsDelete BIT not null default 0);
