-- The type of an order (OrderHeader_ID): its reason code (008 stock adjustments).
create table OTHeader (ID text primary key, OrderHeader_ID text not null unique, Type text, Remark text, IsEnable BIT not null default 1,
    UpdateTime text, UpdateUser text);
