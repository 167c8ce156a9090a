-- SP_WMS_LabelScanPallet @LabelID, @Number, @FuncType, @SiteCode, @Location, @UserID, @IsDel, @Req, @Pallet, @Qty, @IsFIFO, @IsOut, @IsReLoc, @PKMFuncType
-- A label scanned into the open pallet document: @IsOut 0 puts it on @Pallet (FrmInPallet; refused when it is on another pallet),
-- @IsOut 1 takes it off its pallet (FrmOutPallet; refused when it is on none). Else as SP_WMS_LabelScan: @IsDel 'True' takes it out
-- again; a label already in the document with @Qty > 0 gets that quantity. One row: States (1 taken, 0 refused), Msg (message code),
-- Value (the label), PartCode, PartName, Lot, TranQty (its quantity in the document), QtyBox (the document's labels).
create temp table if not exists ScanResult (States integer, Msg text);
delete from ScanResult;
insert into ScanResult select 0, 'W012NotLabel' where not exists (select 1 from VW_WMS_Label where LabelID = @LabelID);
insert into ScanResult select 0, 'W012NumberNotOpen' where not exists (select 1 from ScanResult) and not exists (select 1 from WMS_TranMaster
    where Number = @Number and FuncType = @FuncType and Status = 'Open');
insert into ScanResult select 0, 'W012NotInNumber' where @IsDel = 'True' and not exists (select 1 from WMS_TranLabel
    where Number = @Number and FuncType = @FuncType and LabelID = @LabelID and Status = 'Open');
insert into ScanResult select 1, 'W012LabelDeleted' where @IsDel = 'True' and not exists (select 1 from ScanResult);
delete from WMS_TranLabel where exists (select 1 from ScanResult where Msg = 'W012LabelDeleted')
    and Number = @Number and FuncType = @FuncType and LabelID = @LabelID;
insert into ScanResult select 0, 'W012LabelNotStock' where not exists (select 1 from ScanResult) and not exists (select 1 from VW_WMS_Label
    where LabelID = @LabelID and LabelStatus in (select ListBoxDetailCode from SYS_ListBoxDetail where ListBoxDetailID = 'LabelStatus'
    and Parameter in (select InventoryStatusCode from MDC_InventoryStatus where IsStock = 1)));
insert into ScanResult select 0, 'W012LabelInOther' where not exists (select 1 from ScanResult) and exists (select 1 from WMS_TranLabel
    where LabelID = @LabelID and Status = 'Open' and not (Number = @Number and FuncType = @FuncType));
insert into ScanResult select 0, case when @IsOut = 1 then 'W012LabelNotOnPallet' else 'W012LabelOnPallet' end where not exists (select 1 from ScanResult)
    and exists (select 1 from VW_WMS_Label where LabelID = @LabelID and case when @IsOut = 1 then ifnull(PalletCode, '') = ''
    else ifnull(PalletCode, '') not in ('', @Pallet) end);
insert into ScanResult select 0, 'W012QtyOver' where not exists (select 1 from ScanResult)
    and cast(@Qty as real) > (select SNP from VW_WMS_Label where LabelID = @LabelID);
insert into ScanResult select case when cast(@Qty as real) > 0 then 1 else 0 end, case when cast(@Qty as real) > 0 then 'W012QtyChanged' else 'W012LabelScanned' end
    where not exists (select 1 from ScanResult) and exists (select 1 from WMS_TranLabel
    where Number = @Number and FuncType = @FuncType and LabelID = @LabelID and Status = 'Open');
update WMS_TranLabel set Qty = cast(@Qty as real), UpdateUser = @UserID, UpdateDate = getdate()
    where exists (select 1 from ScanResult where Msg = 'W012QtyChanged') and Number = @Number and FuncType = @FuncType and LabelID = @LabelID;
select r.States, r.Msg, @LabelID as Value, l.PartCode, p.PartName, l.Lot, ifnull(tl.Qty, l.SNP) as TranQty,
    (select count(*) from WMS_TranLabel where Number = @Number and FuncType = @FuncType and Status = 'Open') as QtyBox
    from ScanResult r left join VW_WMS_Label l on l.LabelID = @LabelID left join MDC_Part p on p.PartCode = l.PartCode
    left join WMS_TranLabel tl on tl.Number = @Number and tl.FuncType = @FuncType and tl.LabelID = @LabelID;
-- return if any rows
insert into WMS_TranLabel (Number, FuncType, Line, LabelID, PartCode, Qty, FromSiteCode, FromLocation, FromLot, FromRef, ToSiteCode, ToLocation,
    ToLot, ToRef, PalletCode, Req, Status, CreateUser, CreateDate)
    select @Number, @FuncType, (select count(*) + 1 from WMS_TranLabel where Number = @Number and FuncType = @FuncType), LabelID, PartCode,
    case when cast(@Qty as real) > 0 then cast(@Qty as real) else SNP end, SiteCode, LocationCode, Lot, Ref,
    ifnull(nullif(@SiteCode, ''), SiteCode), ifnull(nullif(@Location, ''), LocationCode), Lot, Ref, case when @IsOut = 1 then PalletCode else @Pallet end, @Req, 'Open', @UserID, getdate()
    from VW_WMS_Label where LabelID = @LabelID;
select 1 as States, 'W012ScanOK' as Msg, @LabelID as Value, l.PartCode, p.PartName, l.Lot, tl.Qty as TranQty,
    (select count(*) from WMS_TranLabel where Number = @Number and FuncType = @FuncType and Status = 'Open') as QtyBox
    from WMS_TranLabel tl join VW_WMS_Label l on l.LabelID = tl.LabelID left join MDC_Part p on p.PartCode = l.PartCode
    where tl.Number = @Number and tl.FuncType = @FuncType and tl.LabelID = @LabelID;
