-- A quality order's industrial waste (工废): quantity, reason (list box MES_IndWasteReason), the staff member answerable.
create table MES_QualityOrderIndustrial (ID text primary key, MID text not null references MES_QualityOrder(ID), IndustrialWasteQty real not null default 0,
    IndustrialWasteReason text, OwnerCode text, OwnerName text, IsEnable BIT not null default 1, IsDelete BIT not null default 0, CreateUser text, CreateDate text);
