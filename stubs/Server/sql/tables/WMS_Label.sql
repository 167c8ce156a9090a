-- Labels (条码): one box or unit of a part with its quantity (SNP), where it is (site, location, pallet) and its state (LabelStatus).
create table WMS_Label (LabelID text primary key, SiteCode text not null, LocationCode text, PartCode text not null, SNP real not null default 0,
    Lot text, Ref text, LabelType text, LabelSource text, LabelStatus text not null, SupplierCode text, PurcOrderCode text,
    PlanOrderCode text, ProduceLineCode text, PalletCode text, Number text, IsLock BIT not null default 0, Weight real,
    CreateUser text, CreateDate text, UpdateUser text, UpdateDate text);
