-- SP_WMS_PackPrint_UpdSNP @Number, @MoveCode, @Qty, @User
-- The open box @Number closes now with the PIDs it holds (its SNP becomes their number) and gets its box label (B<box number>).
-- Refused with one row (States 0, Msg BoxClosed / NoPID). Else two tables: the box, and the box label to print (Msg BoxFull, IsPrint 1).
select 0 as States, 'BoxClosed' as Msg, @Number as Value where not exists (select 1 from WMS_PrintMaster where Number = @Number and Status = 'Open')
union all select 0, 'NoPID', @Number where exists (select 1 from WMS_PrintMaster where Number = @Number and Status = 'Open')
    and not exists (select 1 from WMS_PID_Label where Number = @Number and Status = 'Open');
-- return if any rows
update WMS_PrintMaster set SNP = (select count(*) from WMS_PID_Label where Number = @Number and Status = 'Open'), UpdateUser = @User,
    UpdateDate = getdate() where Number = @Number;
insert into WMS_Label (LabelID, SiteCode, PartCode, SNP, LabelType, LabelSource, LabelStatus, PlanOrderCode, Number, CreateUser, CreateDate)
    select 'B' || Number, SiteCode, PartCode, SNP, 'Box', 'Pack', 'Open', ExecutiveOrderNumber, Number, @User, getdate() from WMS_PrintMaster where Number = @Number;
update WMS_PrintMaster set LabelID = 'B' || Number, Status = 'Close' where Number = @Number;
update WMS_PID_Label set Status = 'Close' where Number = @Number and Status = 'Open';
select * from VW_WMS_PrintMaster where Number = @Number;
select 1 as States, 'BoxFull' as Msg, @Number as Value, SiteCode, Number, ExecutiveOrderNumber, LabelID, PartCode, PartName, SNP, 1 as IsPrint
    from VW_WMS_PrintMaster where Number = @Number;
