-- SP_MRO_TaskScan @TableKey, @DeviceCode, @UserID
-- Starts (or goes on with) the check of a scanned device: its first planned open task device (NotCheck or Checking) of the kind
-- TableKey (Patrol, Maintain) on the user's sites becomes Checking, with its checker and start time.
-- Result: that task device (VW_MRO_Task); none when the device has no open task.
create temp table if not exists TaskScan (ID text);
delete from TaskScan;
insert into TaskScan select PatrolTaskDevice_ID from VW_MRO_Task where TaskType = @TableKey and DeviceCode = @DeviceCode and IsDelete = 0
    and CheckStatus in ('NotCheck', 'Checking') and SiteCode in (select SiteCode from VW_MDC_SiteValid where UserID = @UserID)
    order by PlanBeginDate, Number limit 1;
update MRO_TaskDevice set CheckStatus = 'Checking', CheckPerson = @UserID, ActualBeginDate = ifnull(ActualBeginDate, getdate())
    where ID in (select ID from TaskScan);
select * from VW_MRO_Task where PatrolTaskDevice_ID in (select ID from TaskScan);
