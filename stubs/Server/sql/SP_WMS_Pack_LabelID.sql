-- SP_WMS_Pack_LabelID @MoveCode, @LabelID, @FuncID, @UserID
-- A box label scanned to pack into (FrmPack): its open box of the move type (WMS_PrintMaster), made when there is none: the
-- label's part, work order (its PlanOrderCode) and quantity (SNP). One row: States 2 with the box (Number, part, the work order's
-- Qty, PackQty, UnPackQty, SNP), or States 0 (Msg W012NotBoxLabel / W012BoxClosed).
select 0 as States, 'W012NotBoxLabel' as Msg, @LabelID as Value where not exists (select 1 from WMS_Label where LabelID = @LabelID)
union all select 0, 'W012BoxClosed', @LabelID where not exists (select 1 from WMS_PrintMaster where FuncType = @MoveCode and LabelID = @LabelID and Status = 'Open')
    and exists (select 1 from WMS_PrintMaster where LabelID = @LabelID and Status = 'Close');
-- return if any rows
insert into WMS_PrintMaster (Number, FuncType, ExecutiveOrderNumber, SiteCode, PartCode, SNP, Status, LabelID, UpdateUser, UpdateDate)
    select 'BX' || l.PlanOrderCode || '-' || printf('%02d', (select count(1) from WMS_PrintMaster b where b.ExecutiveOrderNumber = l.PlanOrderCode) + 1),
    @MoveCode, l.PlanOrderCode, l.SiteCode, l.PartCode, l.Qty, 'Open', l.LabelID, @UserID, getdate() from VW_WMS_Label l
    where l.LabelID = @LabelID and not exists (select 1 from WMS_PrintMaster where FuncType = @MoveCode and LabelID = @LabelID and Status = 'Open');
select 2 as States, 'W012PackBoxOK' as Msg, b.Number as Value, b.SiteCode, s.Name as SiteName, b.Number, b.ExecutiveOrderNumber, b.PartCode,
    p.Name as PartName, p.Spec as PartSpec, (select count(1) from WMS_PID x where x.ExecutiveOrderNumber = b.ExecutiveOrderNumber) as Qty,
    (select count(1) from WMS_PID x where x.ExecutiveOrderNumber = b.ExecutiveOrderNumber and x.Status <> 'New') as PackQty,
    (select count(1) from WMS_PID x where x.ExecutiveOrderNumber = b.ExecutiveOrderNumber and x.Status = 'New') as UnPackQty, b.SNP
    from WMS_PrintMaster b left join SYS_Site s on s.Code = b.SiteCode left join Part p on p.Code = b.PartCode
    where b.FuncType = @MoveCode and b.LabelID = @LabelID and b.Status = 'Open';
