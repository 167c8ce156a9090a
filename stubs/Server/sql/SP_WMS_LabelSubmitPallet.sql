-- SP_WMS_LabelSubmitPallet @Number, @FuncType, @UserID, @IsOut
-- Submits the open pallet document: @IsOut 0 puts its labels on the pallet scanned, @IsOut 1 takes them off their pallets; each label
-- goes to its target location. Answers no table when done, else one row: States 0, Msg (W012NumberNotOpen, W012NumberNoLabel), Value.
select 0 as States, 'W012NumberNotOpen' as Msg, @Number as Value
    where not exists (select 1 from WMS_TranMaster where Number = @Number and FuncType = @FuncType and Status = 'Open')
union all select 0, 'W012NumberNoLabel', @Number where exists (select 1 from WMS_TranMaster where Number = @Number and FuncType = @FuncType and Status = 'Open')
    and not exists (select 1 from WMS_TranLabel where Number = @Number and FuncType = @FuncType and Status = 'Open');
-- return if any rows
update WMS_Label set
    LocationCode = (select tl.ToLocation from WMS_TranLabel tl where tl.Number = @Number and tl.FuncType = @FuncType and tl.LabelID = WMS_Label.LabelID),
    UpdateUser = @UserID, UpdateDate = getdate()
    where LabelID in (select LabelID from WMS_TranLabel where Number = @Number and FuncType = @FuncType and Status = 'Open');
insert or ignore into WMS_LabelExt (LabelID) select LabelID from WMS_TranLabel where Number = @Number and FuncType = @FuncType and Status = 'Open';
update WMS_LabelExt set Number = @Number,
    PalletCode = case when @IsOut = 1 then null else (select tl.PalletCode from WMS_TranLabel tl
        where tl.Number = @Number and tl.FuncType = @FuncType and tl.LabelID = WMS_LabelExt.LabelID) end
    where LabelID in (select LabelID from WMS_TranLabel where Number = @Number and FuncType = @FuncType and Status = 'Open');
update WMS_TranLabel set Status = 'Close', UpdateUser = @UserID, UpdateDate = getdate() where Number = @Number and FuncType = @FuncType and Status = 'Open';
update WMS_TranMaster set Status = 'Close', Effdate = getdate(), UpdateUser = @UserID, UpdateDate = getdate() where Number = @Number and FuncType = @FuncType;
