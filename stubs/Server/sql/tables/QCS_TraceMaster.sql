-- Trace records waiting for inspection (IsPass '0'; then the inspection's pass type: '2' passed, '3' locked).
create table QCS_TraceMaster (ID text primary key, LabelID text, PID text, SiteCode text, PartCode text, PartName text, Lot text, Ref text,
    ProduceLineCode text, ShiftCode text, InspectNumber text, IsPass text not null default '0', InspectStatus text, UpdateUser text, UpdateDate text);
