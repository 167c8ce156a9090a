-- SP_WMS_PackPrint_UpdSNP @Number, @MoveCode, @Qty, @User
-- The open box @Number is made @Qty pieces, no more than it holds: it closes and its label is to be printed. Results: the check
-- (States 1, Msg PackPrintOK; or 0, NotNumber), then, when done, the box (IsPrint 1) with its work order's counts.
create temp table if not exists PackSNP (Done integer);
delete from PackSNP;
update WMS_PrintMaster set SNP = cast(@Qty as integer), Status = 'Close', LabelID = Number, UpdateUser = @User, UpdateDate = getdate()
    where Number = @Number and Status = 'Open' and (select count(1) from WMS_PID x where x.Number = @Number) >= cast(@Qty as integer);
insert into PackSNP select changes();
update WMS_PID set Status = 'Close' where Number = @Number and exists (select 1 from PackSNP where Done > 0);
select case when Done > 0 then 1 else 0 end as States, @Number as Value, case when Done > 0 then 'PackPrintOK' else 'NotNumber' end as Msg from PackSNP;
select 1 as States, 'PackPrintOK' as Msg, b.Number, b.ExecutiveOrderNumber, b.PartCode, v.PartName, v.PartSpec, v.Qty, v.PackQty, v.UnPackQty,
    b.SNP, 1 as IsPrint, b.SiteCode, b.LabelID
from WMS_PrintMaster b left join (select distinct ExecutiveOrderNumber, PartName, PartSpec, Qty, PackQty, UnPackQty from VW_WMS_PID_Label) v
    on v.ExecutiveOrderNumber = b.ExecutiveOrderNumber
where b.Number = @Number and exists (select 1 from PackSNP where Done > 0);
