create table QCS_InspectDetail (ID text primary key, IsPass text, UpdateUser text, UpdateDate text);
