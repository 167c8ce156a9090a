-- SP_MES_ProcessCheckOrder @Type, @WorkStationCode, @Number, @PID, @Flag, @FuncID, @UserID
-- 工序检验: a product (@PID) of the ticket @Number, started at @WorkStationCode with its step checked, gets a check of the screen's check
-- type (the menu function's MES_CheckType) by its rule (the part's own first). Refused (one table: States 1, Msg, the text taking the
-- product): the ticket not started there, the product checked, no rule. A product whose check is open goes on (one table: States 2,
-- ExistCheckOrder, the check and its counts); else the check begins with the rule's items (two tables: the message; the check).
drop table if exists temp.Scan;
create temp table Scan as select so.ID as ScatterOrderID, so.SiteCode, f.Value as CheckGroupType, c.ID as CheckID, newid() as NewID,
    @Number || '-' || ((select count(*) from MES_CheckOrder n where n.ScatterOrderID = so.ID) + 1) as NewNumber,
    (select r.ID from MES_CheckRule r where r.CheckType = f.Value and ifnull(r.PartCode, so.PartCode) = so.PartCode order by r.PartCode is null limit 1) as RuleID,
    case when so.ID is null then 'NotExistScatterOrder' when c.CheckStatus = 'Checked' then 'PIDChecked' when c.ID is not null then 'ExistCheckOrder' end as Msg
    from (select 1) left join VW_MES_ScatterOrder so on so.Number = @Number and so.WorkStationCode = @WorkStationCode and so.ScatterOrderStatus = 'Start'
        and so.IsProcessCheck = 1 and so.IsDelete = 0
    left join SYS_FuncD f on f.FuncID = @FuncID and f.FuncType = 'MES_CheckType'
    left join MES_CheckOrder c on c.ScatterOrderID = so.ID and c.PID = @PID and c.CheckGroupType = f.Value and c.IsDelete = 0;
update Scan set Msg = 'NotExistCheckRule' where Msg is null and RuleID is null;
select case Msg when 'ExistCheckOrder' then 2 else 1 end as States, Msg, c.ID, c.Number, c.BeginDate, c.CheckStatus, c.OKQty, c.NGQty
    from Scan left join MES_CheckOrder c on c.ID = Scan.CheckID where Msg is not null;
-- return if any rows
insert into MES_CheckOrder (ID, Number, CheckGroupType, ScatterOrderID, PID, WorkStationCode, SiteCode, CheckRuleID, CheckStatus, BeginDate, CreateUser, CreateDate)
    select NewID, NewNumber, CheckGroupType, ScatterOrderID, @PID, @WorkStationCode, SiteCode, RuleID, 'Checking', getdate(), @UserID, getdate()
    from Scan;
select 'NewCheckOrder' as Msg;
select c.ID, c.Number, c.CheckStatus, c.OKQty, c.NGQty from Scan join MES_CheckOrder c on c.ID = Scan.NewID;
