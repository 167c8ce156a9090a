-- SP_WMS_LabelCancelPallet @Number, @FuncType, @UserID, @IsOut
-- Cancels the open pallet document (@IsOut 0 in, 1 out) and its labels: the labels stay where
-- they are. Answers the document's row when it was cancelled, no row when it was not open.
create temp table if not exists CancelDone (Number text);
delete from CancelDone;
insert into CancelDone select Number from WMS_TranMaster where Number = @Number and FuncType = @FuncType and Status = 'Open';
update WMS_TranLabel set Status = 'Cancel', UpdateUser = @UserID, UpdateDate = getdate()
    where Number in (select Number from CancelDone) and FuncType = @FuncType and Status = 'Open';
update WMS_TranMaster set Status = 'Cancel', UpdateUser = @UserID, UpdateDate = getdate() where Number in (select Number from CancelDone) and FuncType = @FuncType;
select Number from CancelDone;
