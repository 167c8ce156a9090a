-- Orders whose labels are printed merged (not line by line).
create table OrderLabel_MERGE (ID text primary key, OrderHeader_ID text not null);
