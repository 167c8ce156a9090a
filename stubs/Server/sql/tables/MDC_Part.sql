-- Parts (物料): name, specification, type, unit, standard pack (SNP) and picture.
create table MDC_Part (PartCode text primary key, PartName text not null, PartSpec text, PartType text, UnitName text, SNP real,
    PartPicture text, IsDelete BIT not null default 0, IsEnable BIT not null default 1);
