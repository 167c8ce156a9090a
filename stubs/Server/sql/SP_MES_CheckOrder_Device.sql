-- SP_MES_CheckOrder_Device @SiteCode, @CheckType, @WorkStationCode, @Number, @PID, @FuncID, @UserID
-- 设备点检: a device (@PID, a device of the site) of the ticket @Number at @WorkStationCode (registered, started, paused or stopped) gets a
-- check of @CheckType by its rule. Refused (one table: States 1, Msg, the text taking the device): no such device, the ticket not there,
-- the device checked for the ticket, no rule. A device whose check is open goes on (one table: States 2, ExistCheckOrder, the check and
-- its counts); else the check begins with the rule's items (two tables: the message; the check).
drop table if exists temp.Scan;
create temp table Scan as select so.ID as ScatterOrderID, d.DeviceCode, c.ID as CheckID, newid() as NewID,
    @Number || '-' || ((select count(*) from MES_CheckOrder n where n.ScatterOrderID = so.ID) + 1) as NewNumber,
    (select r.ID from MES_CheckRule r where r.CheckType = @CheckType and ifnull(r.PartCode, so.PartCode) = so.PartCode order by r.PartCode is null limit 1) as RuleID,
    case when d.ID is null then 'NotExistDevice' when so.ID is null then 'NotExistScatterOrder' when c.CheckStatus = 'Checked' then 'PIDChecked'
        when c.ID is not null then 'ExistCheckOrder' end as Msg
    from (select 1) left join MDC_Device d on d.DeviceCode = @PID and d.SiteCode = @SiteCode and d.IsDelete = 0
    left join VW_MES_ScatterOrder so on so.Number = @Number and so.WorkStationCode = @WorkStationCode and so.IsDelete = 0
        and so.ScatterOrderStatus in ('Register', 'Start', 'Pause', 'Stop')
    left join MES_CheckOrder c on c.ScatterOrderID = so.ID and c.DeviceCode = @PID and c.CheckGroupType = @CheckType and c.IsDelete = 0;
update Scan set Msg = 'NotExistCheckRule' where Msg is null and RuleID is null;
select case Msg when 'ExistCheckOrder' then 2 else 1 end as States, Msg, c.ID, c.Number, c.BeginDate, c.CheckStatus, c.OKQty, c.NGQty
    from Scan left join MES_CheckOrder c on c.ID = Scan.CheckID where Msg is not null;
-- return if any rows
insert into MES_CheckOrder (ID, Number, CheckGroupType, ScatterOrderID, PID, DeviceCode, WorkStationCode, SiteCode, CheckRuleID, CheckStatus,
    BeginDate, CreateUser, CreateDate)
    select NewID, NewNumber, @CheckType, ScatterOrderID, @PID, @PID, @WorkStationCode, @SiteCode, RuleID, 'Checking', getdate(), @UserID, getdate()
    from Scan;
select 'NewCheckOrder' as Msg;
select c.ID, c.Number, c.CheckStatus, c.OKQty, c.NGQty from Scan join MES_CheckOrder c on c.ID = Scan.NewID;
