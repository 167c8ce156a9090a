-- Inspections (质检单): IsPass as the client writes it (1/0, or the text True/False), Status Save or Close.
create table QCS_InspectMaster (ID text primary key, TraceMasterID text, Number text not null, IsPass BIT not null default 0, Status text,
    PartCode text, Version text, CompanyCode text, Remark text, Lot text, Ref text, ProduceLineCode text, ShiftCode text, LabelID text,
    PID text, SupplierCode text, InspectQty real, LATQty real, CreateUser text, CreateDate text, UpdateUser text, UpdateDate text);
