-- SP_MES_RO_Cancel @Number, @UserID
-- Revokes a report of the user's: its ticket's counts go back, a completed ticket is open again (Pause). RESULT 0 with MSG, else 1.
select '1' as RESULT, '报工单' || @Number || '不存在或已撤销' as MSG
    where not exists (select 1 from MES_Submitted where Number = @Number and ProcessStatus <> 'Remove' and IsDelete = 0);
-- return if any rows
select '1' as RESULT, '只能撤销本人的报工单' as MSG from MES_Submitted where Number = @Number and CreateUser <> @UserID;
-- return if any rows
select '1' as RESULT, '工票已质检，不可撤销报工' as MSG from MES_Submitted s join MES_ScatterOrder so on so.Number = s.ScatterOrderNumber
    where s.Number = @Number and so.ScatterOrderStatus = 'Inspected';
-- return if any rows
update MES_Submitted set ProcessStatus = 'Remove', UpdateUser = @UserID, UpdateDate = getdate() where Number = @Number;
update MES_ScatterOrder set OKQty = FN_MES_GetSubmittedOKCount(Number), NGQty = FN_MES_GetSubmittedNGCount(Number),
    ScatterOrderStatus = case when ScatterOrderStatus = 'Complete' then 'Pause' else ScatterOrderStatus end, EndDate = null,
    UpdateUser = @UserID, UpdateDate = getdate() where Number = (select ScatterOrderNumber from MES_Submitted where Number = @Number);
select '0' as RESULT, '报工单' || @Number || '已撤销' as MSG;
