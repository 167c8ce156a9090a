-- The parts a user inspects at a site.
create table MDC_PartValid (UserID text not null, SiteCode text not null, PartCode text not null, ValidInspect BIT not null default 0);
