-- Inspections of trace records: open while IsPass = 0.
create table QCS_InspectMaster (ID text primary key, TraceMasterID text, Number text, IsPass bit not null default 0, Status text,
    CompanyCode text, PartCode text, Version text, Remark text, Lot text, Ref text, ProduceLineCode text, ShiftCode text, LabelID text,
    PID text, SupplierCode text, InspectQty real, LATQty real, CreateUser text, CreateDate text, UpdateUser text, UpdateDate text);
-- The client writes IsPass 'True'/'False': SQL Server keeps a bit as 1/0.
create trigger QCS_InspectMaster_IsPass after update of IsPass on QCS_InspectMaster when new.IsPass in ('True', 'False') begin
    update QCS_InspectMaster set IsPass = new.IsPass = 'True' where ID = new.ID;
end;
