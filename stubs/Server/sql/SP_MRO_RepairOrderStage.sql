-- SP_MRO_RepairOrderStage @ID, @Status, @HisRemark, @UserID
-- Moves a repair order to a stage from the one before it: 10 reported (from 0 new, or 10 again), 20 accepted (from 10), 30 arrived (from 20),
-- 40 repaired (from 30), 50 checked (from 40), 15 cancelled (from 10 to 40). The stage's user and time are the caller and now; HisRemark is
-- the caller's remark. Result: the order (VW_MRO_RepairOrder) once moved; none when it was not at the stage before (someone moved it first).
create temp table if not exists RepairStage (ID text);
delete from RepairStage;
insert into RepairStage select ID from MRO_RepairOrder where ID = @ID and case @Status when '10' then Status in ('0', '10')
    when '20' then Status = '10' when '30' then Status = '20' when '40' then Status = '30' when '50' then Status = '40'
    when '15' then Status in ('10', '20', '30', '40') else 0 end;
update MRO_RepairOrder set Status = @Status, HisRemark = @HisRemark, UpdateUser = @UserID, UpdateDate = getdate(),
    ReportDate = case when @Status = '10' then ifnull(ReportDate, getdate()) else ReportDate end,
    ResponseUser = case when @Status = '20' then @UserID else ResponseUser end, ResponseTime = case when @Status = '20' then getdate() else ResponseTime end,
    ArrivalUser = case when @Status = '30' then @UserID else ArrivalUser end, ArrivalTime = case when @Status = '30' then getdate() else ArrivalTime end,
    RepaireUser = case when @Status = '40' then @UserID else RepaireUser end, RepaireTime = case when @Status = '40' then getdate() else RepaireTime end,
    ConfirmUser = case when @Status = '50' then @UserID else ConfirmUser end, ConfirmTime = case when @Status = '50' then getdate() else ConfirmTime end
    where ID in (select ID from RepairStage);
select * from VW_MRO_RepairOrder where ID in (select ID from RepairStage);
