-- Work tickets (工序工票): a step of an executive order dispatched to a work station; ScatterOrderStatus Release, Register, Start,
-- Pause, Stop, Complete, Inspected; a quality order's qualified and waste quantities.
create table MES_ScatterOrder (ID text primary key, Number text not null unique, ExecutiveOrderID text not null references MES_ExecutiveOrder(ID),
    ProcessStep integer not null, PartCode text, Qty real not null default 0, OKQty real not null default 0, NGQty real not null default 0,
    ScatterOrderStatus text not null, WorkStationID text references MDC_WorkStation(ID), DeviceCode text, ToolingFixtureCode text,
    SecurityStaffCode text, SupplierCode text, SOWeight real, ShiftGroup text, OrderDate text, StartDate text, EndDate text,
    IsComplete BIT not null default 0, IsEnable BIT not null default 1, IsDelete BIT not null default 0,
    CreateUser text, CreateDate text, UpdateUser text, UpdateDate text,
    QualifiedQty real not null default 0, IndustrialWasteQty real not null default 0, WasteQty real not null default 0);
