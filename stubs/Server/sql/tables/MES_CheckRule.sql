-- Check rules (检验标准): the items checked for a check type, of one part or (PartCode null) of any part.
create table MES_CheckRule (ID text primary key, Code text not null unique, Name text, CheckType text not null, PartCode text, FilePath text);
