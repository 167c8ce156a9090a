-- Movement types of the transfers (the MoveCode setting of a function).
create table MoveType (ID text primary key, Code text not null unique, Name text);
