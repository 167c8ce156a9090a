-- Order types (OrderType_Code of an order): code and name; ID, the name 008 gives the key (OrderType_ID), is the code.
create table OrderType (Code text primary key, Name text not null, ID text generated always as (Code));
