-- The parts a user may handle per site; ValidInspect: the user inspects the part.
create table MDC_PartValid (UserID text not null, SiteCode text not null, PartCode text not null, ValidInspect BIT not null default 0,
    primary key (UserID, SiteCode, PartCode));
