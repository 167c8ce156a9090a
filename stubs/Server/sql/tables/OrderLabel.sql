-- The labels made for an order line.
create table OrderLabel (ID text primary key, OrderDetail_ID text not null, Label_ID text not null, UpdateTime text);
