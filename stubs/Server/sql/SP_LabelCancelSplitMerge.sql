-- SP_LabelCancelSplitMerge @FuncID, @Number, @MoveTypeCode, @UserCode
-- Cancels the open split or merge @Number (as SP_LabelCancel), with the labels it was to make. One row when it was cancelled.
delete from PrintLabel where Print_ID in (select p.ID from Print p join TransHeader th on th.Number = p.Number and th.IsClose = 0 and th.IsCancel = 0
    where p.Number = @Number);
delete from Print where Number = @Number and Number in (select Number from TransHeader where IsClose = 0 and IsCancel = 0);
delete from TransLabel where TransDetail_ID in (select td.ID from TransDetail td join TransHeader th on th.ID = td.TransHeader_ID
    where th.Number = @Number and th.IsClose = 0 and th.IsCancel = 0);
delete from TransDetail where TransHeader_ID in (select ID from TransHeader where Number = @Number and IsClose = 0 and IsCancel = 0);
update TransHeader set IsCancel = 1, UpdateUser = @UserCode, UpdateTime = getdate() where Number = @Number and IsClose = 0 and IsCancel = 0;
select Number from TransHeader where Number = @Number and changes() > 0;
