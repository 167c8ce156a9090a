-- Process (工序检验) and device (设备点检) checks: one a product (PID) or device of a ticket, by the rule of its CheckGroupType, with the
-- counts of its items passed (OKQty) and failed (NGQty). A new check gets the rule's items.
create table MES_CheckOrder (ID text primary key, Number text not null, CheckGroupType text not null, ScatterOrderID text not null, PID text not null,
    DeviceCode text, WorkStationCode text, SiteCode text, CheckRuleID text not null references MES_CheckRule(ID), CheckStatus text not null,
    CheckResult BIT, OKQty integer not null default 0, NGQty integer not null default 0, BeginDate text, EndDate text,
    IsDelete BIT not null default 0, CreateUser text, CreateDate text);
create trigger MES_CheckOrder_Items after insert on MES_CheckOrder
begin
    insert into MES_CheckOrderDetail (ID, MID, Sort, DetailDesc, RuleType, TLLimit, TULimit, MatchingString, InputType, Unit, InputMethod,
        PresetParameter, BeginDate)
        select newid(), new.ID, Sort, DetailDesc, RuleType, TLLimit, TULimit, MatchingString, InputType, Unit, InputMethod, PresetParameter,
        new.BeginDate from MES_CheckRuleDetail where MID = new.CheckRuleID;
end;
