-- The functions of the plug-ins' screens as other parts find them: FuncCMD '<plug-in code>.<screen>', FuncType 4 a menu screen.
create table SYS_FuncType (FuncID text primary key, FuncType integer not null, FuncCMD text not null);
