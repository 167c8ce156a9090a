-- SP_WMS_PackPrint @MoveCode, @PID, @Qty, @FuncID, @User
-- A product's PID packed (FrmPackPrint) into the open box of its executive order, made when there is none to hold @Qty PIDs (the
-- part's SNP when @Qty is 0). A box that holds its SNP closes and gets its box label (B<box number>). Refused with one row (States 0,
-- Msg NotPID / PIDPacked). Else the box: one row (States 2, Msg PackOK) while it is open; two tables when it closed: the box with its
-- label (Msg BoxFull, IsPrint 1), its PIDs.
select 0 as States, case when e.PID is null then 'NotPID' else 'PIDPacked' end as Msg, @PID as Value
    from (select 1) left join MES_ExecutiveOrderLabel e on e.PID = @PID
    where e.PID is null or exists (select 1 from WMS_PID_Label where PID = @PID and Status in ('Open', 'Close'));
-- return if any rows
create temp table if not exists PackBox (Number text);
delete from PackBox;
insert into WMS_PrintMaster (Number, FuncType, SiteCode, PartCode, ExecutiveOrderNumber, SNP, Status, CreateUser, CreateDate)
    select 'PK' || substr(strftime('%Y%m%d', 'now', 'localtime'), 3) || printf('%04d', (select count(*) + 1 from WMS_PrintMaster)), @MoveCode, eo.SiteCode,
    eo.PartCode, eo.Number, case when cast(@Qty as real) > 0 then cast(@Qty as real) else p.SNP end, 'Open', @User, getdate()
    from MES_ExecutiveOrderLabel e join MES_ExecutiveOrder eo on eo.ID = e.MID join MDC_Part p on p.PartCode = eo.PartCode
    where e.PID = @PID and not exists (select 1 from WMS_PrintMaster pm where pm.FuncType = @MoveCode and pm.ExecutiveOrderNumber = eo.Number
    and pm.Status = 'Open');
insert into PackBox select pm.Number from WMS_PrintMaster pm join MES_ExecutiveOrder eo on eo.Number = pm.ExecutiveOrderNumber
    join MES_ExecutiveOrderLabel e on e.MID = eo.ID where e.PID = @PID and pm.FuncType = @MoveCode and pm.Status = 'Open';
insert into WMS_PID_Label (Number, FuncType, PID, Status, CreateUser, CreateDate) select Number, @MoveCode, @PID, 'Open', @User, getdate() from PackBox;
insert into WMS_Label (LabelID, SiteCode, PartCode, SNP, LabelType, LabelSource, LabelStatus, PlanOrderCode, Number, CreateUser, CreateDate)
    select 'B' || pm.Number, pm.SiteCode, pm.PartCode, pm.SNP, 'Box', 'Pack', 'Open', pm.ExecutiveOrderNumber, pm.Number, @User, getdate()
    from WMS_PrintMaster pm where pm.Number in (select Number from PackBox)
    and pm.SNP <= (select count(*) from WMS_PID_Label where Number = pm.Number and Status = 'Open');
update WMS_PrintMaster set LabelID = 'B' || Number, Status = 'Close', UpdateUser = @User, UpdateDate = getdate()
    where Number in (select Number from PackBox) and exists (select 1 from WMS_Label where LabelID = 'B' || WMS_PrintMaster.Number);
update WMS_PID_Label set Status = 'Close' where Number in (select pm.Number from WMS_PrintMaster pm join PackBox b on b.Number = pm.Number
    where pm.Status = 'Close') and Status = 'Open';
select 2 as States, 'PackOK' as Msg, @PID as Value, SiteCode, Number, ExecutiveOrderNumber, PartCode, PartName, PartSpec, Qty, PackQty,
    Qty - PackQty as UnPackQty, SNP from VW_WMS_PrintMaster where Number in (select Number from PackBox) and Status = 'Open';
-- return if any rows
select 1 as States, 'BoxFull' as Msg, @PID as Value, SiteCode, Number, ExecutiveOrderNumber, LabelID, PartCode, PartName, PartSpec, Qty, PackQty,
    Qty - PackQty as UnPackQty, SNP, 1 as IsPrint from VW_WMS_PrintMaster where Number in (select Number from PackBox);
select * from VW_WMS_PID_Label where Number in (select Number from PackBox);
