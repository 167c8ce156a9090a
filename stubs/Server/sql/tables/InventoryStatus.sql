create table InventoryStatus (ID text primary key, Code text not null, Name text);
