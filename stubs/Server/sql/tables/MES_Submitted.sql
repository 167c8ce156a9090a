-- Reports (报工单) of a ticket: the step's code, ProcessStatus Normal, Complete (the ticket's last report) or Remove (revoked),
-- the reporting staff member (StaffCode), and the device, shift and work centre it was made with; quantities in MES_SubmittedDetail.
create table MES_Submitted (ID text primary key, Number text not null unique, ScatterOrderNumber text not null, ProcessStep text,
    ProcessStatus text not null, EffectiveDate text, ShiftID text, DeviceID text, DeviceCode text, WorkCenterID text, ShiftGroup text,
    StaffCode text, IsEnable BIT not null default 1, IsDelete BIT not null default 0, CreateUser text, CreateDate text, UpdateUser text,
    UpdateDate text);
