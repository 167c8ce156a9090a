-- Plan orders (到货计划单 / plan orders whose labels are printed before the goods arrive).
create table PGM_OrderMaster (Number text primary key, FuncType text not null, SiteCode text not null, OrderDate text, PlanDate text,
    SupplierCode text, IsDelete BIT not null default 0);
