-- 007 MRO: the items with their task device, task type and device.
create view VW_MRO_TaskItem as select i.ID as PatrolTaskItem_ID, i.MID as PatrolTaskDevice_ID, i.Sort, i.DetailDesc, i.RuleType, i.DecimalPlace,
    i.TLLimit, i.TULimit, i.MatchingString, i.CheckValue, i.CheckResult, i.BeginDate, i.EndDate, i.CheckUser, t.TaskType, t.Number, d.DeviceCode, dv.DeviceName
    from MRO_TaskItem i join MRO_TaskDevice d on d.ID = i.MID join MRO_Task t on t.ID = d.MID left join MDC_Device dv on dv.DeviceCode = d.DeviceCode;
