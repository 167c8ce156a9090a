-- 007 MRO: the devices a task checks (MID = MRO_Task.ID), each with its status (MES_CheckStatus), checker and times.
create table MRO_TaskDevice (ID text primary key, MID text not null references MRO_Task(ID), DeviceCode text not null,
    CheckStatus text not null default 'NotCheck', CheckPerson text, ActualBeginDate text, ActualEndDate text);
