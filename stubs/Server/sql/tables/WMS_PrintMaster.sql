-- Boxes being packed (装箱) for a move type (FuncType): the part, its executive order, how many PIDs a box holds (SNP), the box label
-- (LabelID) and Status Open or Close (full).
create table WMS_PrintMaster (Number text primary key, FuncType text not null, SiteCode text not null, PartCode text not null,
    ExecutiveOrderNumber text, SNP real not null default 0, LabelID text, Status text not null, CreateUser text, CreateDate text,
    UpdateUser text, UpdateDate text);
