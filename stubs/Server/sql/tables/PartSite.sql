-- A part at a site: its standard pack (SNP) and its storage location there (SLoc, a Loc code).
create table PartSite (Part_ID text not null, Site_ID text not null, SNP real not null default 0, SLoc text, IsEnable BIT not null default 1,
    primary key (Part_ID, Site_ID));
