-- Code lists (VW_Code) by group: SplitMode, OrderReason, ...; IsDefault marks the group's default.
create table Code (ID text primary key, CodeGroup_Code text not null, Code text not null, Name text not null, Sort integer,
    IsDefault BIT not null default 0, IsEnable BIT not null default 1);
