-- SP_WMS_PackExtract @MoveCode, @PID, @FuncID, @UserID
-- A packed PID taken out of its box (FrmPackExtract): it is new again, its box open again (the pieces left in it too), and
-- WMS_PIDExtract keeps the record.
-- Refused with one row (States 0, Msg W012NotPID / W012PIDNotPacked). Else two tables: the PID's work order counts and part (Msg
-- W012PIDExtracted), the record.
select 0 as States, case when d.PID is null then 'W012NotPID' else 'W012PIDNotPacked' end as Msg, @PID as Value
    from (select 1) left join WMS_PID d on d.PID = @PID where d.PID is null or d.Status = 'New';
-- return if any rows
insert into WMS_PIDExtract (PID, Number, FuncType, LabelID, CreateUser, CreateDate)
    select d.PID, d.Number, @MoveCode, b.LabelID, @UserID, getdate() from WMS_PID d left join WMS_PrintMaster b on b.Number = d.Number where d.PID = @PID;
update WMS_PrintMaster set Status = 'Open', UpdateUser = @UserID, UpdateDate = getdate() where Number = (select Number from WMS_PID where PID = @PID);
update WMS_PID set Status = 'Open' where Number = (select Number from WMS_PID where PID = @PID) and PID <> @PID;
update WMS_PID set Number = null, Status = 'New', UpdateUser = @UserID, UpdateDate = getdate() where PID = @PID;
select SiteCode, SiteName, ExecutiveOrderNumber, PartCode, PartName, PartSpec, Qty, PackQty, UnPackQty, 'W012PIDExtracted' as Msg
    from VW_WMS_PID_Label where PID = @PID;
select * from VW_WMS_PID_Label_PackExtract_PR where PID = @PID;
