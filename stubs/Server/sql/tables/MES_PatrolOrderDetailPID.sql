-- The check of one product (PID) of a check order (MID: QCS_CheckOrder.ID) by a rule; CheckStatus Checking, then Checked when its items
-- are. A new check gets the rule's items, and its order is being checked.
create table MES_PatrolOrderDetailPID (ID text primary key, MID text not null references QCS_CheckOrder(ID), PID text not null,
    ScatterOrderID text, CheckRuleID text not null references MES_CheckRule(ID), CheckStatus text not null, CheckResult BIT,
    BeginDate text, EndDate text, CreateUser text, CreateDate text);
create trigger MES_PatrolOrderDetailPID_Items after insert on MES_PatrolOrderDetailPID
begin
    insert into MES_PatrolOrderDetailPIDCheck (ID, MID, Sort, DetailDesc, RuleType, TLLimit, TULimit, MatchingString, InputType, Unit,
        InputMethod, PresetParameter, BeginDate)
        select newid(), new.ID, Sort, DetailDesc, RuleType, TLLimit, TULimit, MatchingString, InputType, Unit, InputMethod, PresetParameter,
        new.BeginDate from MES_CheckRuleDetail where MID = new.CheckRuleID;
    update QCS_CheckOrder set CheckStatus = 'Checking', BeginDate = new.BeginDate where ID = new.MID and CheckStatus = 'NotCheck';
end;
