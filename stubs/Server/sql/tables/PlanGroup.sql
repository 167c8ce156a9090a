-- Planning groups of a site, each with the location that serves it (Loc_ID).
create table PlanGroup (ID text primary key, Code text not null, Site_ID text, Loc_ID text);
