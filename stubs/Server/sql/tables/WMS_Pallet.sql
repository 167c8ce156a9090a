-- Pallets (托盘) that labels are put on.
create table WMS_Pallet (Code text primary key, Name text, SiteCode text not null, Status text);
