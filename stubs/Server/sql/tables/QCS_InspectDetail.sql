-- The result lines of an inspection (ID: the inspection's).
create table QCS_InspectDetail (ID text not null, IsPass BIT not null default 0, UpdateDate text, UpdateUser text);
