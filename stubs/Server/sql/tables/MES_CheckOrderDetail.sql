-- A process or device check's items (a copy of its rule's items) with the value, the result and a note; the check counts its items
-- passed and failed, and is done when the last item gets its value (it passes when none failed).
create table MES_CheckOrderDetail (ID text primary key, MID text not null references MES_CheckOrder(ID), Sort integer not null,
    DetailDesc text not null, RuleType text not null, TLLimit real, TULimit real, MatchingString text, InputType text, Unit text,
    InputMethod text, PresetParameter text, CheckValue text, CheckResult BIT, PartTarckMethodVal text, Note text, BeginDate text, EndDate text,
    IsDelete BIT not null default 0, UpdateUser text);
create trigger MES_CheckOrderDetail_Value after update of CheckValue on MES_CheckOrderDetail
begin
    update MES_CheckOrder set OKQty = (select count(*) from MES_CheckOrderDetail i where i.MID = new.MID and i.IsDelete = 0 and i.CheckResult = 1),
        NGQty = (select count(*) from MES_CheckOrderDetail i where i.MID = new.MID and i.IsDelete = 0 and i.CheckResult = 0) where ID = new.MID;
    update MES_CheckOrder set CheckStatus = 'Checked', EndDate = getdate(), CheckResult = NGQty = 0
        where ID = new.MID and not exists (select 1 from MES_CheckOrderDetail i where i.MID = new.MID and i.IsDelete = 0 and ifnull(i.CheckValue, '') = '');
end;
