-- Inspections of trace records: open while IsPass = 0.
create table QCS_InspectMaster (ID text primary key, TraceMasterID text, Number text, IsPass text not null default '0', Status text,
    CompanyCode text, PartCode text, Version text, Remark text, Lot text, Ref text, ProduceLineCode text, ShiftCode text, LabelID text,
    PID text, SupplierCode text, InspectQty real, LATQty real, CreateUser text, CreateDate text, UpdateUser text, UpdateDate text);
