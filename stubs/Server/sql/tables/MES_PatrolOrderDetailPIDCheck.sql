-- A product's check items (a copy of its rule's items) with the value, the result and a note. When the last item gets its value, the
-- product's check is done (it passes when no item failed), and so is its check order when CheckQty products are (passed when none failed).
create table MES_PatrolOrderDetailPIDCheck (ID text primary key, MID text not null references MES_PatrolOrderDetailPID(ID), Sort integer not null,
    DetailDesc text not null, RuleType text not null, TLLimit real, TULimit real, MatchingString text, InputType text, Unit text,
    InputMethod text, PresetParameter text, CheckValue text, CheckResult BIT, PartTarckMethodVal text, Note text, BeginDate text, EndDate text,
    IsDelete BIT not null default 0, UpdateUser text);
create trigger MES_PatrolOrderDetailPIDCheck_Value after update of CheckValue on MES_PatrolOrderDetailPIDCheck
begin
    update MES_PatrolOrderDetailPID set CheckStatus = 'Checked', EndDate = getdate(),
        CheckResult = not exists (select 1 from MES_PatrolOrderDetailPIDCheck i where i.MID = new.MID and i.IsDelete = 0 and i.CheckResult = 0)
        where ID = new.MID and not exists (select 1 from MES_PatrolOrderDetailPIDCheck i where i.MID = new.MID and i.IsDelete = 0 and ifnull(i.CheckValue, '') = '');
    update QCS_CheckOrder set CheckStatus = 'Checked', CheckMethod = 'Check', EndDate = getdate(),
        CheckResult = not exists (select 1 from MES_PatrolOrderDetailPID c where c.MID = QCS_CheckOrder.ID and c.CheckResult = 0)
        where ID = (select MID from MES_PatrolOrderDetailPID where ID = new.MID)
        and CheckQty <= (select count(*) from MES_PatrolOrderDetailPID c where c.MID = QCS_CheckOrder.ID and c.CheckStatus = 'Checked');
end;
