-- SP_WMS_LabelCancel @Number, @FuncType, @UserID
-- Cancels the open document and its labels. Answers the document's row when it was cancelled, no row when it was not open.
create temp table if not exists CancelDone (Number text);
delete from CancelDone;
insert into CancelDone select Number from WMS_TranMaster where Number = @Number and FuncType = @FuncType and Status = 'Open';
update WMS_TranLabel set Status = 'Cancel', UpdateUser = @UserID, UpdateDate = getdate()
    where Number in (select Number from CancelDone) and FuncType = @FuncType and Status = 'Open';
update WMS_TranMaster set Status = 'Cancel', UpdateUser = @UserID, UpdateDate = getdate() where Number in (select Number from CancelDone) and FuncType = @FuncType;
select Number from CancelDone;
