create table Loc (ID text primary key, Code text not null, Name text, Site_ID text, WH_ID text, InventoryStatus_ID text, PartnerCode text, LocType_Code text);
