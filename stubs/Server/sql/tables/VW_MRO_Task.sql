-- 007 MRO: one row a task device, with its task (ID) and site and device names.
create view VW_MRO_Task as select t.ID, d.ID as PatrolTaskDevice_ID, t.TaskType, t.Number, t.PatrolPlanNumber, t.SiteCode, s.Name as SiteName,
    d.DeviceCode, dv.DeviceName, d.CheckStatus, t.PlanBeginDate, t.PlanEndDate, d.ActualBeginDate, d.ActualEndDate, d.CheckPerson, t.Remark, t.IsDelete
    from MRO_Task t join MRO_TaskDevice d on d.MID = t.ID left join SYS_Site s on s.Code = t.SiteCode left join MDC_Device dv on dv.DeviceCode = d.DeviceCode;
