-- 007 MRO: the items checked on a task's device (MID = MRO_TaskDevice.ID); RuleType as Utility.IsCheckValue judges it.
create table MRO_TaskItem (ID text primary key, MID text not null references MRO_TaskDevice(ID), Sort integer, DetailDesc text not null,
    RuleType text not null, DecimalPlace integer not null default 0, TLLimit real not null default 0, TULimit real not null default 0,
    MatchingString text, CheckValue text, CheckResult BIT, BeginDate text, EndDate text, CheckUser text);
