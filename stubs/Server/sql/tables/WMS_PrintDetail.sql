-- The labels a split or merge document makes or changes (LabelID: an existing label, or the row number of a new one).
create table WMS_PrintDetail (Number text not null, FuncType text not null, LabelID text not null, Qty real not null, IsEnable BIT not null default 1,
    IsDelete BIT not null default 0, CreateDate text, CreateUser text);
