-- A report's quantities: processed (ProcessingQty) = good (IsProductQty) + bad (NoProduct); Status JG (加工).
create table MES_SubmittedDetail (ID text primary key, MID text not null references MES_Submitted(ID), Status text, EmployeesQty integer,
    ProcessingQty real not null default 0, IsProductQty real not null default 0, NoProduct real not null default 0, Weight real,
    IsEnable BIT not null default 1, IsDelete BIT not null default 0, CreateUser text, CreateDate text);
