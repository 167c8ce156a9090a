-- SP_WMS_LabelScanSplitMerge @LabelID, @Number, @FuncType, @UserID, @IsDel, @IsCSUpdLabel, @IsCSLabel, @IsCheckLot, @IsCheckLoc
-- A label scanned into the open split/merge document (FrmSplitMerge). All its labels are of one part (and, with @IsCheckLot /
-- @IsCheckLoc 'True', of one lot / location). @IsCSLabel 'True': the label is the one to change (its row in WMS_PrintDetail too).
-- @IsDel 'True' takes it out again. The document's part line (WMS_TranDetail) counts its labels and quantity.
-- One row: States (1 taken, 0 refused), Msg, Value (the label), PartCode, PartName, Lot, TranQty (the label's quantity), QtyBox.
create temp table if not exists ScanResult (States integer, Msg text);
delete from ScanResult;
insert into ScanResult select 0, 'W012NotLabel' where not exists (select 1 from VW_WMS_Label where LabelID = @LabelID);
insert into ScanResult select 0, 'W012NumberNotOpen' where not exists (select 1 from ScanResult) and not exists (select 1 from WMS_TranMaster
    where Number = @Number and FuncType = @FuncType and Status = 'Open');
insert into ScanResult select 0, 'W012NotInNumber' where not exists (select 1 from ScanResult) and @IsDel = 'True' and not exists (select 1
    from WMS_TranLabel where Number = @Number and FuncType = @FuncType and LabelID = @LabelID and Status = 'Open');
insert into ScanResult select 1, 'W012LabelDeleted' where @IsDel = 'True' and not exists (select 1 from ScanResult);
delete from WMS_TranLabel where exists (select 1 from ScanResult where Msg = 'W012LabelDeleted')
    and Number = @Number and FuncType = @FuncType and LabelID = @LabelID;
delete from WMS_PrintDetail where exists (select 1 from ScanResult where Msg = 'W012LabelDeleted')
    and Number = @Number and FuncType = @FuncType and LabelID = @LabelID;
insert into ScanResult select 0, 'W012LabelNotStock' where not exists (select 1 from ScanResult) and not exists (select 1 from VW_WMS_Label
    where LabelID = @LabelID and LabelStatus in (select ListBoxDetailCode from SYS_ListBoxDetail where ListBoxDetailID = 'LabelStatus'
    and Parameter in (select InventoryStatusCode from MDC_InventoryStatus where IsStock = 1)));
insert into ScanResult select 0, 'W012LabelInOther' where not exists (select 1 from ScanResult) and exists (select 1 from WMS_TranLabel
    where LabelID = @LabelID and Status = 'Open' and not (Number = @Number and FuncType = @FuncType));
insert into ScanResult select 0, 'W012LabelScanned' where not exists (select 1 from ScanResult) and exists (select 1 from WMS_TranLabel
    where Number = @Number and FuncType = @FuncType and LabelID = @LabelID and Status = 'Open');
insert into ScanResult select 0, case when o.PartCode <> l.PartCode then 'W012PartNotMatch' when @IsCheckLot = 'True' and ifnull(o.Lot, '') <> ifnull(l.Lot, '')
    then 'W012LotNotMatch' else 'W012LocNotMatch' end
    from VW_WMS_Label l, WMS_TranLabel tl join VW_WMS_Label o on o.LabelID = tl.LabelID
    where not exists (select 1 from ScanResult) and l.LabelID = @LabelID and tl.Number = @Number and tl.FuncType = @FuncType and tl.Status = 'Open'
    and (o.PartCode <> l.PartCode or (@IsCheckLot = 'True' and ifnull(o.Lot, '') <> ifnull(l.Lot, ''))
    or (@IsCheckLoc = 'True' and ifnull(o.LocationCode, '') <> ifnull(l.LocationCode, ''))) limit 1;
select r.States, r.Msg, @LabelID as Value, l.PartCode, p.PartName, l.Lot, l.SNP as TranQty,
    (select count(*) from WMS_TranLabel where Number = @Number and FuncType = @FuncType and Status = 'Open') as QtyBox
    from ScanResult r left join VW_WMS_Label l on l.LabelID = @LabelID left join MDC_Part p on p.PartCode = l.PartCode;
-- return if any rows
insert into WMS_TranLabel (Number, FuncType, Line, LabelID, PartCode, Qty, FromSiteCode, FromLocation, FromLot, FromRef, ToSiteCode, ToLocation,
    ToLot, ToRef, PalletCode, Status, CreateUser, CreateDate)
    select @Number, @FuncType, (select count(*) + 1 from WMS_TranLabel where Number = @Number and FuncType = @FuncType), LabelID, PartCode, SNP,
    SiteCode, LocationCode, Lot, Ref, SiteCode, LocationCode, Lot, Ref, PalletCode, 'Open', @UserID, getdate() from VW_WMS_Label where LabelID = @LabelID;
insert into WMS_PrintDetail (Number, FuncType, LabelID, Qty, IsEnable, IsDelete, CreateDate, CreateUser)
    select @Number, @FuncType, LabelID, SNP, 1, 0, getdate(), @UserID from VW_WMS_Label where LabelID = @LabelID and @IsCSLabel = 'True';
insert into WMS_TranDetail (Number, FuncType, Line, SiteCode, PartCode, CreateUser, CreateDate)
    select @Number, @FuncType, 1, SiteCode, PartCode, @UserID, getdate() from VW_WMS_Label
    where LabelID = @LabelID and not exists (select 1 from WMS_TranDetail where Number = @Number and FuncType = @FuncType);
update WMS_TranDetail set
    Qty = (select ifnull(sum(Qty), 0) from WMS_TranLabel where Number = @Number and FuncType = @FuncType and Status = 'Open'),
    QtyBox = (select count(*) from WMS_TranLabel where Number = @Number and FuncType = @FuncType and Status = 'Open')
    where Number = @Number and FuncType = @FuncType;
select 1 as States, 'W012ScanOK' as Msg, @LabelID as Value, l.PartCode, p.PartName, l.Lot, l.SNP as TranQty,
    (select count(*) from WMS_TranLabel where Number = @Number and FuncType = @FuncType and Status = 'Open') as QtyBox
    from VW_WMS_Label l left join MDC_Part p on p.PartCode = l.PartCode where l.LabelID = @LabelID;
