-- SP_WMS_LabelSplitMergeCancel @Number, @FuncType, @UserID
-- Cancels the open split/merge document, its labels and the labels it was to make. Answers the document's row when it was cancelled,
-- no row when it was not open.
create temp table if not exists CancelDone (Number text);
delete from CancelDone;
insert into CancelDone select Number from WMS_TranMaster where Number = @Number and FuncType = @FuncType and Status = 'Open';
delete from WMS_PrintDetail where Number in (select Number from CancelDone) and FuncType = @FuncType;
update WMS_TranLabel set Status = 'Cancel', UpdateUser = @UserID, UpdateDate = getdate()
    where Number in (select Number from CancelDone) and FuncType = @FuncType and Status = 'Open';
update WMS_TranMaster set Status = 'Cancel', UpdateUser = @UserID, UpdateDate = getdate() where Number in (select Number from CancelDone) and FuncType = @FuncType;
select Number from CancelDone;
