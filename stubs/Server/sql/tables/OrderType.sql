-- Order types (OrderType_Code of an order): code and name.
create table OrderType (Code text primary key, Name text not null);
