-- SP_QCS_CheckOrderPID_CompletePS @Number, @PID, @UserID
-- 成品检验 (CompletePS), 入库检验 (RK), 专检 (Special): a product (@PID) of the check order @Number is checked by the rule of the
-- order's check type (the part's own first).
-- Refused (one table: States 1, Msg, the text taking the product): no such order, the order closed, the product checked, no rule.
-- A product whose check is open goes on (one table: States 2, ExistCheckOrder, its check and the order's counts); else its check
-- begins with the rule's items (two tables: the message; its check and the order's counts).
drop table if exists temp.Scan;
create temp table Scan as select o.ID as OrderID, c.ID as CheckID, newid() as NewID,
    (select r.ID from MES_CheckRule r where r.CheckType = o.CheckType and ifnull(r.PartCode, o.PartCode) = o.PartCode order by r.PartCode is null limit 1) as RuleID,
    case when o.ID is null then 'NotExistCheckOrder' when o.CheckStatus not in ('NotCheck', 'Checking') then 'CheckOrderClosed'
        when c.CheckStatus = 'Checked' then 'PIDChecked' when c.ID is not null then 'ExistCheckOrder' end as Msg
    from (select 1) left join QCS_CheckOrder o on o.Number = @Number and o.IsDelete = 0 left join MES_PatrolOrderDetailPID c on c.MID = o.ID and c.PID = @PID;
update Scan set Msg = 'NotExistCheckRule' where Msg is null and RuleID is null;
select case Msg when 'ExistCheckOrder' then 2 else 1 end as States, Msg, c.ID, c.BeginDate, c.CheckStatus, c.CheckResult,
    o.CheckOrderQty, o.CheckOrderQty as CheckQty, o.OKQty, o.NGQty from Scan left join MES_PatrolOrderDetailPID c on c.ID = Scan.CheckID
    left join VW_QCS_CheckOrder o on o.ID = Scan.OrderID where Msg is not null;
-- return if any rows
insert into MES_PatrolOrderDetailPID (ID, MID, PID, CheckRuleID, CheckStatus, BeginDate, CreateUser, CreateDate)
    select NewID, OrderID, @PID, RuleID, 'Checking', getdate(), @UserID, getdate() from Scan;
select 'NewCheckPID' as Msg, 0 as CheckResult;
select c.ID, c.CheckStatus, o.CheckOrderQty, o.CheckOrderQty as CheckQty, o.OKQty, o.NGQty from Scan join MES_PatrolOrderDetailPID c on c.ID = Scan.NewID
    join VW_QCS_CheckOrder o on o.ID = c.MID;
