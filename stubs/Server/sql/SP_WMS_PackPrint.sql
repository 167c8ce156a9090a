-- SP_WMS_PackPrint @MoveCode, @PID, @Qty, @User, @UserID
-- (012 FrmPackPrint passes its function as the fourth argument and the user as the fifth.)
-- Packs an inspected piece (PID, status New) into the open box of its work order and movement (a new box of @Qty pieces, or of the
-- part's SNP, when there is none). A box that is full closes: its label (the box number) is to be printed. Results: the row (States 0
-- with Msg NotPID or PIDPacked; 2 packed, Msg PackPIDOK; 1 packed and the box done, Msg PackPrintOK, IsPrint 1) with the box and its
-- work order's counts; then, for a box done, its pieces.
create temp table if not exists PackPID (PID text, Number text, States integer, Msg text, IsPrint integer);
delete from PackPID;
insert into PackPID select @PID, null, case when d.PID is null or d.Status <> 'New' then 0 else 2 end,
    case when d.PID is null then 'NotPID' when d.Status <> 'New' then 'PIDPacked' else 'PackPIDOK' end, 0
from (select 1) left join WMS_PID d on d.PID = @PID;
insert into WMS_PrintMaster (Number, FuncType, ExecutiveOrderNumber, SiteCode, PartCode, SNP, Status, UpdateUser, UpdateDate)
    select 'BX' || d.ExecutiveOrderNumber || '-' || printf('%02d', (select count(1) from WMS_PrintMaster b where b.ExecutiveOrderNumber = d.ExecutiveOrderNumber) + 1),
        @MoveCode, d.ExecutiveOrderNumber, d.SiteCode, d.PartCode, case when cast(ifnull(@Qty, 0) as integer) > 0 then cast(@Qty as integer) else max(ifnull(p.SNP, 0), 1) end, 'Open', ifnull(@UserID, @User), getdate()
    from WMS_PID d left join Part p on p.Code = d.PartCode
    where d.PID = @PID and exists (select 1 from PackPID where States = 2)
        and not exists (select 1 from WMS_PrintMaster b where b.ExecutiveOrderNumber = d.ExecutiveOrderNumber and b.FuncType = @MoveCode and b.Status = 'Open');
update WMS_PID set Status = 'Open', UpdateUser = ifnull(@UserID, @User), UpdateDate = getdate(), Number = (select b.Number from WMS_PrintMaster b
        where b.ExecutiveOrderNumber = WMS_PID.ExecutiveOrderNumber and b.FuncType = @MoveCode and b.Status = 'Open')
    where PID = @PID and exists (select 1 from PackPID where States = 2);
update PackPID set Number = (select Number from WMS_PID where PID = @PID) where States = 2;
update WMS_PrintMaster set Status = 'Close', LabelID = Number, UpdateUser = ifnull(@UserID, @User), UpdateDate = getdate()
    where Status = 'Open' and Number = (select Number from PackPID) and (select count(1) from WMS_PID x where x.Number = WMS_PrintMaster.Number) >= SNP;
update PackPID set States = 1, IsPrint = 1, Msg = 'PackPrintOK' where changes() > 0;
update WMS_PID set Status = 'Close' where Number in (select Number from PackPID where IsPrint = 1);
select pp.States, pp.PID as Value, pp.Msg, b.Number, b.ExecutiveOrderNumber, b.PartCode, v.PartName, v.PartSpec, v.Qty, v.PackQty, v.UnPackQty,
    b.SNP, pp.IsPrint, b.SiteCode, b.LabelID
from PackPID pp left join WMS_PrintMaster b on b.Number = pp.Number
    left join (select distinct ExecutiveOrderNumber, PartName, PartSpec, Qty, PackQty, UnPackQty from VW_WMS_PID_Label) v on v.ExecutiveOrderNumber = b.ExecutiveOrderNumber;
select PID, Number from WMS_PID where Number in (select Number from PackPID where IsPrint = 1) order by PID;
