-- The PIDs packed into a box (Number): Status Open while the box is open, Close once it is full, Extract once taken out again.
create table WMS_PID_Label (ID integer primary key autoincrement, Number text not null, FuncType text not null, PID text not null,
    Status text not null, CreateUser text, CreateDate text, UpdateUser text, UpdateDate text);
