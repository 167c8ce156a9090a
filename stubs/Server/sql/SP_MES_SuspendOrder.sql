-- SP_MES_SuspendOrder @Type, @SuspendType, @StaffCode, @WorkStationCode, @UserID
-- Suspend (生产暂停) by a staff member's card: the tickets started at the work station pause, each suspension kept. Refused (one table:
-- States 0, Msg NotExistStaff / NotExistStartScatterOrder) for a staff code the station's site does not have, or no ticket started
-- there; else two tables: the staff member, the suspensions.
select 0 as States, 'NotExistStaff' as Msg where not exists (select 1 from MDC_Staff st join MDC_WorkStation ws on ws.SiteCode = st.SiteCode
    where st.StaffCode = @StaffCode and st.IsDelete = 0 and ws.WorkStationCode = @WorkStationCode)
union all select 0, 'NotExistStartScatterOrder' where not exists (select 1 from VW_MES_WorkStationStatus
    where WorkStationCode = @WorkStationCode and ScatterOrderStatus = 'Start');
-- return if any rows
insert into MES_SuspendOrder (ID, SuspendType, WorkStationCode, ScatterOrderID, StaffCode, SuspendOrderStatus, CreateUser, CreateDate)
    select newid(), @SuspendType, @WorkStationCode, ScatterOrderID, @StaffCode, @Type, @UserID, getdate() from VW_MES_WorkStationStatus
    where WorkStationCode = @WorkStationCode and ScatterOrderStatus = 'Start';
update MES_ScatterOrder set ScatterOrderStatus = 'Pause', UpdateUser = @UserID, UpdateDate = getdate()
    where ScatterOrderStatus = 'Start' and IsDelete = 0 and WorkStationID = (select ID from MDC_WorkStation where WorkStationCode = @WorkStationCode);
select StaffCode, StaffName from MDC_Staff where StaffCode = @StaffCode limit 1;
select * from MES_SuspendOrder where WorkStationCode = @WorkStationCode and StaffCode = @StaffCode order by CreateDate desc;
