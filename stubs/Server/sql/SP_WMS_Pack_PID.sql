-- SP_WMS_Pack_PID @Number, @MoveCode, @LabelID, @PID, @UserID
-- An inspected piece (PID, status New) packed into the open box @Number (FrmPack); the box closes when it holds SNP pieces.
-- Refused with one row (States 0, Msg W012BoxClosed / W012NotPID / W012PIDPacked / W012PIDPartNotMatch). Else two tables: the box
-- with its work order's counts (Msg W012PackOK, or W012BoxFull with IsPrint 1 when it closed), its pieces.
select 0 as States, case when not exists (select 1 from WMS_PrintMaster where Number = @Number and Status = 'Open') then 'W012BoxClosed'
    when d.PID is null then 'W012NotPID' when d.Status <> 'New' then 'W012PIDPacked' else 'W012PIDPartNotMatch' end as Msg, @PID as Value
    from (select 1) left join WMS_PID d on d.PID = @PID
    where not exists (select 1 from WMS_PrintMaster where Number = @Number and Status = 'Open') or d.PID is null or d.Status <> 'New'
    or d.PartCode <> (select PartCode from WMS_PrintMaster where Number = @Number);
-- return if any rows
update WMS_PID set Number = @Number, Status = 'Open', UpdateUser = @UserID, UpdateDate = getdate() where PID = @PID;
update WMS_PrintMaster set Status = 'Close', UpdateUser = @UserID, UpdateDate = getdate()
    where Number = @Number and SNP <= (select count(1) from WMS_PID where Number = @Number);
update WMS_PID set Status = 'Close' where Number = @Number and exists (select 1 from WMS_PrintMaster where Number = @Number and Status = 'Close');
select b.SiteCode, v.SiteName, b.Number, b.ExecutiveOrderNumber, b.PartCode, v.PartName, v.PartSpec, v.Qty, v.PackQty, v.UnPackQty, b.SNP, b.LabelID,
    case when b.Status = 'Close' then 'W012BoxFull' else 'W012PackOK' end as Msg, b.Status = 'Close' as IsPrint
    from WMS_PrintMaster b join VW_WMS_PID_Label v on v.PID = @PID where b.Number = @Number;
select * from VW_WMS_PID_Label where Number = @Number;
