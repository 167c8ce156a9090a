-- FN_WMS_GetShiftCode @SiteCode
-- The site's shift at this hour (a night shift runs past midnight), else its first.
select ShiftCode from MDC_Shift where SiteCode = @SiteCode and IsDelete = 0
    order by case when BeginTime <= EndTime and time(getdate()) >= BeginTime and time(getdate()) < EndTime
        or BeginTime > EndTime and (time(getdate()) >= BeginTime or time(getdate()) < EndTime) then 0 else 1 end, ShiftID limit 1;
