-- Picking: the header of a picking order (OrderHeader_ID, e.g. of type PT+).
create table PKHeader (ID text primary key, OrderHeader_ID text not null);
