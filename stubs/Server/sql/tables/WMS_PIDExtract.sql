-- The PIDs taken out of their boxes (FrmPackExtract): the box (Number, its label) and the move type.
create table WMS_PIDExtract (ID integer primary key autoincrement, PID text not null, Number text, FuncType text, LabelID text,
    CreateUser text, CreateDate text);
