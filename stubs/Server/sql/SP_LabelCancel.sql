-- SP_LabelCancel @Func_ID, @Number, @MoveType_Code, @User_Code, @IsCheck, @IsPrint
-- Cancels the open transfer @Number: its lines go, the labels stay where they are. One row (its number) when it was cancelled, none else.
delete from TransLabel where TransDetail_ID in (select td.ID from TransDetail td join TransHeader th on th.ID = td.TransHeader_ID
    where th.Number = @Number and th.IsClose = 0 and th.IsCancel = 0);
delete from TransDetail where TransHeader_ID in (select ID from TransHeader where Number = @Number and IsClose = 0 and IsCancel = 0);
update TransHeader set IsCancel = 1, UpdateUser = @User_Code, UpdateTime = getdate() where Number = @Number and IsClose = 0 and IsCancel = 0;
select Number from TransHeader where Number = @Number and changes() > 0;
