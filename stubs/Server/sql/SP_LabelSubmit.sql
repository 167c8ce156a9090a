-- SP_LabelSubmit @Func_ID, @Number, @MoveType_Code, @User_Code, @IsCheck, @IsPrint
-- Closes the open transfer @Number: its labels move to its location and onto its pallet (where it has them) and carry its number and
-- movement type. The row: States '1' (done) or '0' with Msg NoLabelSubmit (an open transfer without labels) or NotNumber.
update Label set Loc_ID = ifnull((select ToLoc_ID from TransHeader where Number = @Number), Loc_ID),
    Packlabel_ID = ifnull((select Packlabel_ID from TransHeader where Number = @Number), Packlabel_ID),
    Number = @Number, FuncType = @MoveType_Code, UpdateUser = @User_Code, UpdateTime = getdate()
    where ID in (select Label_ID from VW_TransLabel where Number = @Number and IsClose = 0 and IsCancel = 0);
update TransHeader set IsClose = 1, UpdateUser = @User_Code, UpdateTime = getdate()
    where Number = @Number and IsClose = 0 and IsCancel = 0 and exists (select 1 from VW_TransLabel where Number = @Number);
select case when changes() > 0 then '1' else '0' end as States, @Number as Value,
    case when changes() > 0 then 'OK' when exists (select 1 from TransHeader where Number = @Number and IsClose = 0 and IsCancel = 0)
         then 'NoLabelSubmit' else 'NotNumber' end as Msg;
