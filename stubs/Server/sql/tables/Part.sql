-- Parts (物料): Code, name, spec, unit, category, standard pack.
create table Part (ID text primary key, Code text not null unique, Name text, Spec text, UM text, PartCate_Code text, PartCate_Name text,
    SNP real not null default 0, IsEnable BIT not null default 1);
