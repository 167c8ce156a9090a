-- SP_MES_WorkOnOff @Setting, @WorkDate, @ShiftCode, @CardCode, @UserID
-- A staff card (@CardCode: the card prefix @Setting and the staff code) at the user's work station (without one: the user's production
-- line, setting ProduceLine): a staff member on its open shift goes off (the shift closes with its last one); else goes on, the station's
-- (line's) shift (@WorkDate's day, @ShiftCode) opening first if none is open. RESULT 0 and MSG, else RESULT 1 and why.
select '1' as RESULT, '员工卡号' || @CardCode || '不存在' as MSG where substr(@CardCode, 1, length(@Setting)) <> @Setting
    or not exists (select 1 from MDC_Staff st join (select WorkStationCode as Code, SiteCode from MDC_WorkStation
        union all select ProduceLineCode, SiteCode from MDC_ProduceLine) ws on ws.SiteCode = st.SiteCode
        where st.StaffCode = substr(@CardCode, length(@Setting) + 1) and st.IsDelete = 0
        and ws.Code = (select SetValue from SYS_UserSetting where UserID = @UserID and SetID in ('WorkStation', 'ProduceLine') and SetValue <> '' order by SetID = 'ProduceLine' limit 1));
-- return if any rows
select '0' as RESULT, st.StaffCode || ' ' || st.StaffName || ' 下班' as MSG from MES_ProcessOrderStaff s join MES_ProcessOrder po on po.ID = s.MID
    join MDC_Staff st on st.StaffCode = s.StaffCode where s.StaffCode = substr(@CardCode, length(@Setting) + 1) and s.OffTime is null
    and po.ProcessOrderType = 'Open' and po.WorkStationCode = (select SetValue from SYS_UserSetting where UserID = @UserID and SetID in ('WorkStation', 'ProduceLine') and SetValue <> '' order by SetID = 'ProduceLine' limit 1);
update MES_ProcessOrderStaff set OffTime = getdate() where StaffCode = substr(@CardCode, length(@Setting) + 1) and OffTime is null
    and MID in (select ID from MES_ProcessOrder where ProcessOrderType = 'Open'
        and WorkStationCode = (select SetValue from SYS_UserSetting where UserID = @UserID and SetID in ('WorkStation', 'ProduceLine') and SetValue <> '' order by SetID = 'ProduceLine' limit 1));
update MES_ProcessOrder set ProcessOrderType = 'Close', UpdateUser = @UserID, UpdateDate = getdate() where changes() > 0 and ProcessOrderType = 'Open'
    and WorkStationCode = (select SetValue from SYS_UserSetting where UserID = @UserID and SetID in ('WorkStation', 'ProduceLine') and SetValue <> '' order by SetID = 'ProduceLine' limit 1)
    and not exists (select 1 from MES_ProcessOrderStaff s where s.MID = MES_ProcessOrder.ID and s.OffTime is null);
-- return if any rows
insert into MES_ProcessOrder (ID, WorkStationCode, ShiftCode, ProcessDate, ProcessOrderType, CreateUser, CreateDate)
    select newid(), Code, @ShiftCode, date(@WorkDate), 'Open', @UserID, getdate() from (select (select SetValue from SYS_UserSetting where UserID = @UserID and SetID in ('WorkStation', 'ProduceLine') and SetValue <> '' order by SetID = 'ProduceLine' limit 1) as Code)
    where Code is not null and not exists (select 1 from MES_ProcessOrder where ProcessOrderType = 'Open' and WorkStationCode = Code);
select '0' as RESULT, case when changes() > 0 then '开班，' else '' end || StaffCode || ' ' || StaffName || ' 上班' as MSG from MDC_Staff
    where StaffCode = substr(@CardCode, length(@Setting) + 1) and IsDelete = 0 limit 1;
insert into MES_ProcessOrderStaff (ID, MID, StaffCode, OnTime) select newid(), ID, substr(@CardCode, length(@Setting) + 1), getdate() from MES_ProcessOrder
    where ProcessOrderType = 'Open' and WorkStationCode = (select SetValue from SYS_UserSetting where UserID = @UserID and SetID in ('WorkStation', 'ProduceLine') and SetValue <> '' order by SetID = 'ProduceLine' limit 1);
