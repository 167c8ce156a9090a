-- SP_WMS_Pack_PID @Number, @MoveCode, @LabelID, @PID, @UserID
-- A product's PID packed into the open box @Number (FrmPack); the box closes when it holds SNP PIDs. Refused with one row (States 0,
-- Msg NotPID / PIDPacked / PIDPartNotMatch / BoxClosed). Else two tables: the box (its order's Qty, PackQty, UnPackQty, SNP; Msg
-- PackOK, or BoxFull with IsPrint 1 when it closed), its PIDs.
select 0 as States, case when not exists (select 1 from WMS_PrintMaster where Number = @Number and Status = 'Open') then 'BoxClosed'
    when e.PID is null then 'NotPID'
    when exists (select 1 from WMS_PID_Label where PID = @PID and Status in ('Open', 'Close')) then 'PIDPacked'
    else 'PIDPartNotMatch' end as Msg, @PID as Value
    from (select 1) left join MES_ExecutiveOrderLabel e on e.PID = @PID left join MES_ExecutiveOrder eo on eo.ID = e.MID
    where not exists (select 1 from WMS_PrintMaster where Number = @Number and Status = 'Open') or e.PID is null
    or exists (select 1 from WMS_PID_Label where PID = @PID and Status in ('Open', 'Close'))
    or eo.PartCode <> (select PartCode from WMS_PrintMaster where Number = @Number);
-- return if any rows
insert into WMS_PID_Label (Number, FuncType, PID, Status, CreateUser, CreateDate) values (@Number, @MoveCode, @PID, 'Open', @UserID, getdate());
update WMS_PrintMaster set Status = 'Close', UpdateUser = @UserID, UpdateDate = getdate()
    where Number = @Number and SNP <= (select count(*) from WMS_PID_Label where Number = @Number and Status = 'Open');
update WMS_PID_Label set Status = 'Close' where Number = @Number and Status = 'Open'
    and exists (select 1 from WMS_PrintMaster where Number = @Number and Status = 'Close');
select SiteCode, SiteName, Number, ExecutiveOrderNumber, PartCode, PartName, PartSpec, Qty, PackQty, Qty - PackQty as UnPackQty, SNP, LabelID,
    case when Status = 'Close' then 'BoxFull' else 'PackOK' end as Msg, Status = 'Close' as IsPrint from VW_WMS_PrintMaster where Number = @Number;
select * from VW_WMS_PID_Label where Number = @Number;
