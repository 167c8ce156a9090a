-- A quality order's material waste (料废): quantity, reason (list box MES_MatWasteReason), the supplier answerable.
create table MES_QualityOrderWaste (ID text primary key, MID text not null references MES_QualityOrder(ID), WasteQty real not null default 0,
    WasteReason text, WasteSupplierCode text, WasteSupplierName text, IsEnable BIT not null default 1, IsDelete BIT not null default 0,
    CreateUser text, CreateDate text);
