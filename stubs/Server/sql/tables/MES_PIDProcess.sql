-- The tickets a product (PID, 追溯标签) went through; CompleteStatus its state after the ticket (Start, Complete).
create table MES_PIDProcess (ID text primary key, PID text not null, ScatterOrderID text not null references MES_ScatterOrder(ID),
    CompleteStatus text, CreateUser text, CreateDate text);
