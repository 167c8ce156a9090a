-- Trace labels taken out of their box (SP_PackPrint_Extract): the box label and order line they were packed in.
create table PIDExtract (ID text primary key, PID text not null, Label_ID text, OrderDetail_ID text, Type text, CreateUser text, CreateDate text);
