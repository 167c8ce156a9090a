-- SP_MRO_TaskItemCheck @ItemID, @CheckValue, @CheckResult, @UserID
-- Records an item's value and result (1 OK, 0 NG); once every item of its task device has a value, the device is Checked with its end time.
-- Result: the item's task device (VW_MRO_Task).
update MRO_TaskItem set CheckValue = @CheckValue, CheckResult = @CheckResult, CheckUser = @UserID, BeginDate = ifnull(BeginDate, getdate()),
    EndDate = getdate() where ID = @ItemID;
update MRO_TaskDevice set CheckStatus = 'Checked', ActualEndDate = getdate()
    where ID = (select MID from MRO_TaskItem where ID = @ItemID)
    and not exists (select 1 from MRO_TaskItem i where i.MID = MRO_TaskDevice.ID and ifnull(i.CheckValue, '') = '');
select * from VW_MRO_Task where PatrolTaskDevice_ID = (select MID from MRO_TaskItem where ID = @ItemID);
