-- Boxes packed from PIDs: SNP pieces a box; Status Open while filling, Close once its label (LabelID) is made.
create table WMS_PrintMaster (Number text primary key, FuncType text, ExecutiveOrderNumber text, SiteCode text, PartCode text, SNP integer,
    Status text not null default 'Open', LabelID text, UpdateUser text, UpdateDate text);
