-- SP_CntLoc_Create @Site_ID, @LocCode, @User
-- A quick count of a location of the site: a count sheet numbered PD<yyyyMMdd><nnn> with the location as its one line, status '0'.
-- Refused when the location is not the site's or has a count that is not done ('3'). Result: States ('1' made, '0' refused), Msg, Number.
create temp table if not exists CntCreate (States text, Msg text, Number text);
delete from CntCreate;
insert into CntCreate select '0', '库位' || @LocCode || '不存在', null where not exists (select 1 from Loc where Code = @LocCode and Site_ID = @Site_ID);
insert into CntCreate select '0', '库位' || @LocCode || '有未完成的盘点单', null
    where not exists (select 1 from CntCreate) and exists (select 1 from VW_CntLoc where Loc_Code = @LocCode and Site_ID = @Site_ID and Status <> '3');
insert into CntCreate select '1', '快速盘点已创建：' || n, n
    from (select 'PD' || strftime('%Y%m%d', 'now', 'localtime') || substr('00' || (count(*) + 1), -3) as n from CntHeader
        where Number like 'PD' || strftime('%Y%m%d', 'now', 'localtime') || '%')
    where not exists (select 1 from CntCreate);
insert into CntHeader select newid(), Number, @Site_ID, '快速盘点', @User, getdate() from CntCreate where States = '1';
insert into CntLoc select newid(), h.ID, l.ID, '0', '快速盘点：' || @User, @User, getdate()
    from CntCreate c join CntHeader h on h.Number = c.Number join Loc l on l.Code = @LocCode and l.Site_ID = @Site_ID where c.States = '1';
select States, Msg, Number from CntCreate;
