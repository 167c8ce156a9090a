-- SP_WMS_PackExtract @MoveCode, @PID, @FuncID, @UserID
-- A packed PID taken out of its box (FrmPackExtract): it is marked Extract and its box is open again. Refused with one row (States 0,
-- Msg NotPID / PIDNotPacked). Else two tables: the box with its order's Qty, PackQty, UnPackQty (Msg PIDExtracted), the PID.
select 0 as States, case when e.PID is null then 'NotPID' else 'PIDNotPacked' end as Msg, @PID as Value
    from (select 1) left join MES_ExecutiveOrderLabel e on e.PID = @PID
    where e.PID is null or not exists (select 1 from WMS_PID_Label where PID = @PID and Status in ('Open', 'Close'));
-- return if any rows
update WMS_PrintMaster set Status = 'Open', UpdateUser = @UserID, UpdateDate = getdate()
    where Number in (select Number from WMS_PID_Label where PID = @PID and Status in ('Open', 'Close'));
update WMS_PID_Label set Status = 'Extract', UpdateUser = @UserID, UpdateDate = getdate() where PID = @PID and Status in ('Open', 'Close');
select SiteCode, SiteName, Number, ExecutiveOrderNumber, LabelID, PartCode, PartName, PartSpec, Qty, PackQty, Qty - PackQty as UnPackQty,
    'PIDExtracted' as Msg from VW_WMS_PrintMaster where Number in (select Number from WMS_PID_Label where PID = @PID and Status = 'Extract');
select * from VW_WMS_PID_Label where PID = @PID and Status = 'Extract';
