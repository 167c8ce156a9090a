-- Scrap orders (不良报废) of a quality order's non-qualified pieces: the step and supplier answerable, the part.
create table MES_ScatterOrderScrap (ID text primary key, Number text not null unique, SiteCode text, SourceOrderID text, DutyProcessStepID text,
    DutySupplierCode text, PartCode text, ScrapDate text, IsEnable BIT not null default 1, IsDelete BIT not null default 0,
    CreateUser text, CreateDate text, UpdateUser text, UpdateDate text);
