-- SP_WMS_LabelSubmit @Number, @FuncType, @UserID, @FuncID
-- Submits the open document: each of its labels goes to its target site, location and lot; labels and document are closed.
-- Answers no table when done, else one row: States 0, Msg (W012NumberNotOpen, W012NumberNoLabel), Value (the document).
select 0 as States, 'W012NumberNotOpen' as Msg, @Number as Value
    where not exists (select 1 from WMS_TranMaster where Number = @Number and FuncType = @FuncType and Status = 'Open')
union all select 0, 'W012NumberNoLabel', @Number where exists (select 1 from WMS_TranMaster where Number = @Number and FuncType = @FuncType and Status = 'Open')
    and not exists (select 1 from WMS_TranLabel where Number = @Number and FuncType = @FuncType and Status = 'Open');
-- return if any rows
update WMS_Label set
    SiteCode = (select tl.ToSiteCode from WMS_TranLabel tl where tl.Number = @Number and tl.FuncType = @FuncType and tl.LabelID = WMS_Label.LabelID),
    LocationCode = (select tl.ToLocation from WMS_TranLabel tl where tl.Number = @Number and tl.FuncType = @FuncType and tl.LabelID = WMS_Label.LabelID),
    Lot = (select tl.ToLot from WMS_TranLabel tl where tl.Number = @Number and tl.FuncType = @FuncType and tl.LabelID = WMS_Label.LabelID),
    UpdateUser = @UserID, UpdateDate = getdate()
    where LabelID in (select LabelID from WMS_TranLabel where Number = @Number and FuncType = @FuncType and Status = 'Open');
insert or ignore into WMS_LabelExt (LabelID) select LabelID from WMS_TranLabel where Number = @Number and FuncType = @FuncType and Status = 'Open';
update WMS_LabelExt set Number = @Number
    where LabelID in (select LabelID from WMS_TranLabel where Number = @Number and FuncType = @FuncType and Status = 'Open');
update WMS_TranLabel set Status = 'Close', UpdateUser = @UserID, UpdateDate = getdate() where Number = @Number and FuncType = @FuncType and Status = 'Open';
update WMS_TranMaster set Status = 'Close', Effdate = getdate(), UpdateUser = @UserID, UpdateDate = getdate() where Number = @Number and FuncType = @FuncType;
