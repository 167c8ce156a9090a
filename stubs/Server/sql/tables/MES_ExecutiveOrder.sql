-- Executive orders (工单): a quantity of a part to make at a site.
create table MES_ExecutiveOrder (ID text primary key, Number text not null unique, PartCode text not null, Qty real not null default 0,
    ExecutiveOrderStatus text not null, SiteCode text not null, PlanProduceLineCode text, BeginDate text, EndDate text,
    PrintQty real not null default 0, IsDelete BIT not null default 0, CreateUser text, CreateDate text);
