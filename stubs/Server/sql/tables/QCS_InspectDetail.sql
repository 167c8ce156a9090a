create table QCS_InspectDetail (ID text primary key, IsPass bit, UpdateUser text, UpdateDate text);
-- The client writes IsPass 'True'/'False': SQL Server keeps a bit as 1/0.
create trigger QCS_InspectDetail_IsPass after update of IsPass on QCS_InspectDetail when new.IsPass in ('True', 'False') begin
    update QCS_InspectDetail set IsPass = new.IsPass = 'True' where ID = new.ID;
end;
