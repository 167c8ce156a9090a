-- Production lines (产线) of a site: a user without a work station works on the line of the setting ProduceLine.
create table MDC_ProduceLine (ID text primary key, ProduceLineCode text not null unique, ProduceLineName text not null, SiteCode text not null,
    IsDelete BIT not null default 0);
