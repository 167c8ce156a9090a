-- 007 MRO: repair orders. Status: 0 new, 10 reported, 15 cancelled, 20 accepted, 30 arrived, 40 repaired, 50 checked; each stage keeps its user and time.
create table MRO_RepairOrder (ID text primary key, Number text not null unique, Status text not null, SiteCode text not null, DepartmentCode text,
    StaffCode text, DeviceCode text, FaultType text, FaultLevel text, FaultContent text, Remark text, HisRemark text, ReportDate text,
    ResponseUser text, ResponseTime text, ArrivalUser text, ArrivalTime text, RepaireUser text, RepaireTime text, ConfirmUser text, ConfirmTime text,
    IsDelete BIT not null default 0, CreateUser text, CreateDate text, UpdateUser text, UpdateDate text);
