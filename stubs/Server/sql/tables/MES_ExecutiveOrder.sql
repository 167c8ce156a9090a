-- Executive orders (执行单) of work orders: the quantity to make and the labels printed for it (PrintedQty).
create table MES_ExecutiveOrder (ID text primary key, Number text not null, Line integer not null default 1, WorkorderNumber text,
    WorkorderType text, ExecutiveOrderStatus text not null, SiteCode text not null, DepartmentCode text, DepartmentName text,
    PlanProduceLineCode text, PlanProduceLineName text, PartCode text not null, OrderDate text, Lot text, SNP real not null default 0,
    Qty real not null default 0, PrintedQty real not null default 0, Weight real not null default 0, FuncType text, IsDelete BIT not null default 0);
