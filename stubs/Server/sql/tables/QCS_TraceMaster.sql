-- Trace records waiting for inspection (IsPass '0'); inspected: '2' passed, '3' frozen (InspectStatus 20/30).
create table QCS_TraceMaster (ID text primary key, SiteCode text not null, CompanyCode text, LabelID text, PID text, PartCode text,
    Lot text, Ref text, ProduceLineCode text, ShiftCode text, InspectNumber text, IsPass text not null default '0', InspectStatus text,
    CreateUser text, CreateDate text, UpdateUser text, UpdateDate text);
