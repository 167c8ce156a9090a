-- Check orders (检验单) checked by a sample of products (PIDs): finished product (CompletePS), incoming (QCS), warehouse-in (RK),
-- shipping (Ship), special (Special) and patrol (Patrol, 巡检单) orders. CheckQty products are checked by the rule of the CheckType;
-- CheckStatus NotCheck, Checking, Checked, CloseCheck, CancelCheck; CheckMethod: how it was closed (WMS_CheckMethod).
create table QCS_CheckOrder (ID text primary key, Number text not null unique, CheckType text not null, CheckStatus text not null default 'NotCheck',
    CheckResult BIT, CheckMethod text, CheckQty integer not null default 1, SiteCode text not null, PartCode text, ScatterOrderID text,
    SupplierCode text, Lot text, Remark text, BeginDate text, EndDate text, IsDelete BIT not null default 0,
    CreateUser text, CreateDate text, UpdateUser text, UpdateDate text);
