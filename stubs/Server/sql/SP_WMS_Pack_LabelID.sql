-- SP_WMS_Pack_LabelID @MoveCode, @LabelID, @FuncID, @UserID
-- A box label scanned to pack into (FrmPack): its open box of the move type, made when there is none (the label's part, executive
-- order and quantity, SNP). One row: States 2 with the box (Number, part, its order's Qty, PackQty, UnPackQty, SNP), or States 0
-- (Msg NotLabel / BoxClosed).
select 0 as States, 'NotLabel' as Msg, @LabelID as Value where not exists (select 1 from WMS_Label where LabelID = @LabelID)
union all select 0, 'BoxClosed', @LabelID where not exists (select 1 from WMS_PrintMaster where FuncType = @MoveCode and LabelID = @LabelID and Status = 'Open')
    and exists (select 1 from WMS_PrintMaster where LabelID = @LabelID and Status = 'Close');
-- return if any rows
insert into WMS_PrintMaster (Number, FuncType, SiteCode, PartCode, ExecutiveOrderNumber, SNP, LabelID, Status, CreateUser, CreateDate)
    select 'PK' || substr(strftime('%Y%m%d', 'now', 'localtime'), 3) || printf('%04d', (select count(*) + 1 from WMS_PrintMaster)), @MoveCode, SiteCode, PartCode,
    PlanOrderCode, SNP, LabelID, 'Open', @UserID, getdate() from WMS_Label
    where LabelID = @LabelID and not exists (select 1 from WMS_PrintMaster where FuncType = @MoveCode and LabelID = @LabelID and Status = 'Open');
select 2 as States, 'PackBoxOK' as Msg, Number as Value, SiteCode, SiteName, Number, ExecutiveOrderNumber, PartCode, PartName, PartSpec, Qty,
    PackQty, Qty - PackQty as UnPackQty, SNP from VW_WMS_PrintMaster where FuncType = @MoveCode and LabelID = @LabelID and Status = 'Open';
