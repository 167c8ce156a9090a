-- Order lines: Line, sequence, part, quantity, unit, reference, lot; 008: dates, remark, Type (a work order's product WO, its materials WB; a reason).
create table OrderDetail (ID text primary key, OrderHeader_ID text not null, Line integer not null, Seq integer, Part_ID text not null,
    Qty real not null default 0, UM text, Ref text, Lot text, IsClose BIT not null default 0, IsEnable BIT not null default 1,
    DueDate text, ReqDate text, Remark text, Type text, UpdateTime text, UpdateUser text);
