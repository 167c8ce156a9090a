-- 007 MRO: repair orders with their names; Qty (累计时长) is the hours from the report to the check, or to now.
create view VW_MRO_RepairOrder as select r.*, r.ReportDate as ReportTime, s.Name as SiteName, dp.DepartmentName, st.StaffName, dv.DeviceName,
    cast((julianday(ifnull(r.ConfirmTime, datetime('now', 'localtime'))) - julianday(r.ReportDate)) * 24 as integer) as Qty
    from MRO_RepairOrder r left join SYS_Site s on s.Code = r.SiteCode
    left join MDC_Department dp on dp.DepartmentCode = r.DepartmentCode and dp.SiteCode = r.SiteCode
    left join MDC_Staff st on st.StaffCode = r.StaffCode and st.SiteCode = r.SiteCode left join MDC_Device dv on dv.DeviceCode = r.DeviceCode;
