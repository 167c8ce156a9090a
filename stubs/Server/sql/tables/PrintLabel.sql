create table PrintLabel (ID text primary key, Print_ID text not null, Label_ID text, Qty real, IsEnable BIT not null default 1,
    UpdateTime text, UpdateUser text, Remark text);
