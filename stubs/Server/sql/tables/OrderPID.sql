-- The trace labels (PIDLabel) packed for an order line.
create table OrderPID (ID text primary key, OrderDetail_ID text not null, PID_ID text not null);
