-- The label of a transfer line and its quantity.
create table TransLabel (ID text primary key, TransDetail_ID text not null, Label_ID text not null, Qty real not null default 0, UpdateTime text);
