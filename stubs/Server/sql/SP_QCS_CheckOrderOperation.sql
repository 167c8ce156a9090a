-- SP_QCS_CheckOrderOperation @CheckType, @OperationType, @Number, @UserID
-- 来料, 成品, 入库, 出货检验 (QCS, CompletePS, RK, Ship): an open check order @Number of @CheckType is checked again from the
-- start (RepeatCheck: its products' checks are dropped), accepted as it is (CompleteCheck, 让步接收) or exempted (ExemptCheck, 免检);
-- CheckMethod keeps which. One table: States (0 done, 1 refused: no such open order) and Msg.
select 1 as States, 'CheckOrderClosed' as Msg
    where not exists (select 1 from QCS_CheckOrder where Number = @Number and CheckType = @CheckType and CheckStatus in ('NotCheck', 'Checking'));
-- return if any rows
delete from MES_PatrolOrderDetailPIDCheck where @OperationType = 'RepeatCheck' and MID in (select c.ID from MES_PatrolOrderDetailPID c
    join QCS_CheckOrder o on o.ID = c.MID where o.Number = @Number);
delete from MES_PatrolOrderDetailPID where @OperationType = 'RepeatCheck' and MID in (select ID from QCS_CheckOrder where Number = @Number);
update QCS_CheckOrder set CheckStatus = case @OperationType when 'RepeatCheck' then 'NotCheck' else 'Checked' end,
    CheckResult = case @OperationType when 'RepeatCheck' then null else 1 end, CheckMethod = @OperationType, UpdateUser = @UserID,
    UpdateDate = getdate(), EndDate = case @OperationType when 'RepeatCheck' then null else getdate() end where Number = @Number;
select 0 as States, @OperationType || 'Success' as Msg;
