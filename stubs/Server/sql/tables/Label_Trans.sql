-- A label's transactions: each status it took, by which movement and document.
create table Label_Trans (ID text primary key, Label_ID text not null, Status_ID text, FuncType text, Number text, Qty real,
    CreateUser text, CreateDate text);
