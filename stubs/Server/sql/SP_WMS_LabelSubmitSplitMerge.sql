-- SP_WMS_LabelSubmitSplitMerge @Number, @FuncType, @UserID, @IsUpdLabel
-- Submits the open split/merge document. Its labels (WMS_TranLabel) hold the quantity taken from each; WMS_PrintDetail holds the
-- labels that come out: a row naming an existing label gives it that quantity, any other row (its row number) becomes a new label
-- of the part, lot and location of the document's first label. A label taken from and not kept is used up (Qty 0, closed).
-- Refused (one row: States 0, Msg, Value) when the document is not open, has no label, or the quantities out do not add up to the
-- quantities taken. Else three tables: the result (States 1, Msg W012Submited), the labels taken, the labels that come out.
select 0 as States, 'W012NumberNotOpen' as Msg, @Number as Value
    where not exists (select 1 from WMS_TranMaster where Number = @Number and FuncType = @FuncType and Status = 'Open')
union all select 0, 'W012NumberNoLabel', @Number where exists (select 1 from WMS_TranMaster where Number = @Number and FuncType = @FuncType and Status = 'Open')
    and not exists (select 1 from WMS_TranLabel where Number = @Number and FuncType = @FuncType and Status = 'Open');
-- return if any rows
select 0 as States, 'W012QtyNotMatch' as Msg, (select sum(Qty) from WMS_TranLabel where Number = @Number and FuncType = @FuncType and Status = 'Open') as Value
    where abs((select ifnull(sum(Qty), 0) from WMS_PrintDetail where Number = @Number and FuncType = @FuncType)
    - (select sum(Qty) from WMS_TranLabel where Number = @Number and FuncType = @FuncType and Status = 'Open')) > 0.0001
    or exists (select 1 from WMS_PrintDetail where Number = @Number and FuncType = @FuncType and Qty <= 0);
-- return if any rows
create temp table if not exists SplitMergeOut (LabelID text, Qty real, IsNew integer);
delete from SplitMergeOut;
insert into SplitMergeOut select case when exists (select 1 from WMS_Label where LabelID = pd.LabelID) then pd.LabelID else @Number || '-' || pd.LabelID end,
    pd.Qty, not exists (select 1 from WMS_Label where LabelID = pd.LabelID) from WMS_PrintDetail pd where pd.Number = @Number and pd.FuncType = @FuncType;
update WMS_PrintDetail set LabelID = @Number || '-' || LabelID
    where Number = @Number and FuncType = @FuncType and not exists (select 1 from WMS_Label l where l.LabelID = WMS_PrintDetail.LabelID);
insert into WMS_Label (LabelID, SiteCode, LocationCode, PartCode, PartName, Lot, Qty, LabelStatus, CreateUser, CreateDate)
    select o.LabelID, f.SiteCode, f.LocationCode, f.PartCode, f.PartName, f.Lot, o.Qty, 'Open', @UserID, getdate()
    from SplitMergeOut o, (select l.* from WMS_TranLabel tl join VW_WMS_Label l on l.LabelID = tl.LabelID
        where tl.Number = @Number and tl.FuncType = @FuncType and tl.Status = 'Open' order by tl.Line limit 1) f where o.IsNew = 1;
insert into WMS_LabelExt (LabelID, Ref, LabelType, LabelSource, Number)
    select o.LabelID, f.Ref, f.LabelType, @FuncType, @Number
    from SplitMergeOut o, (select l.* from WMS_TranLabel tl join VW_WMS_Label l on l.LabelID = tl.LabelID
        where tl.Number = @Number and tl.FuncType = @FuncType and tl.Status = 'Open' order by tl.Line limit 1) f where o.IsNew = 1;
update WMS_Label set Qty = 0, LabelStatus = 'Close', UpdateUser = @UserID, UpdateDate = getdate()
    where LabelID in (select LabelID from WMS_TranLabel where Number = @Number and FuncType = @FuncType and Status = 'Open')
    and LabelID not in (select LabelID from SplitMergeOut);
update WMS_Label set Qty = (select o.Qty from SplitMergeOut o where o.LabelID = WMS_Label.LabelID), UpdateUser = @UserID,
    UpdateDate = getdate() where LabelID in (select LabelID from SplitMergeOut where IsNew = 0);
insert or ignore into WMS_LabelExt (LabelID) select LabelID from WMS_TranLabel where Number = @Number and FuncType = @FuncType and Status = 'Open';
update WMS_LabelExt set Number = @Number
    where LabelID in (select LabelID from WMS_TranLabel where Number = @Number and FuncType = @FuncType and Status = 'Open');
update WMS_TranLabel set Status = 'Close', UpdateUser = @UserID, UpdateDate = getdate() where Number = @Number and FuncType = @FuncType and Status = 'Open';
update WMS_TranMaster set Status = 'Close', Effdate = getdate(), UpdateUser = @UserID, UpdateDate = getdate() where Number = @Number and FuncType = @FuncType;
select 1 as States, 'W012Submited' as Msg, @Number as Value;
select * from VW_WMS_Label where LabelID in (select LabelID from WMS_TranLabel where Number = @Number and FuncType = @FuncType);
select * from VW_WMS_Label where LabelID in (select LabelID from SplitMergeOut) order by LabelID;
