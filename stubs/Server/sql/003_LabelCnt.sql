-- 003 LabelCnt: the count screen's settings (Setting 0: quick counts may be made), the count statuses, the locations of site S01 and
-- their count sheets: L003-A1 has one sheet being counted and one done, L003-A2 none, L003-B1 twelve done (more than a page).
insert into SYS_FuncD values ('LabelCnt_Set', 'Setting', '0', '0: 可创建快速盘点');
insert into SYS_FuncD values ('LabelCnt_Set', 'IsVARConfirm', '1', '差异确认');
insert into SYS_FuncD values ('LabelCnt_Set', 'IsEdit', '1', '可操作盘点单');
insert or ignore into SYS_ListBoxDetail values ('SetCntStatus', '0', '新建', 'zh_Hans', null, 1);
insert or ignore into SYS_ListBoxDetail values ('SetCntStatus', '1', '盘点中', 'zh_Hans', null, 2);
insert or ignore into SYS_ListBoxDetail values ('SetCntStatus', '2', '已盘点', 'zh_Hans', null, 3);
insert or ignore into SYS_ListBoxDetail values ('SetCntStatus', '3', '已审核', 'zh_Hans', null, 4);
insert or ignore into SYS_Message values ('NotContext', 'zh_Hans', '暂时没有数据');

insert into WH (ID, Code, Name, Site_ID) values ('00000000-0003-0000-0000-000000000001', 'W003-01', '原料仓', '50000000-0000-0000-0000-000000000001');
insert into InventoryStatus values ('00000000-0003-0000-0001-000000000001', 'Q003', '合格');
insert into Loc (ID, Code, Name, Site_ID, WH_ID, InventoryStatus_ID) values ('00000000-0003-0000-0002-000000000001', 'L003-A1', '货架A1', '50000000-0000-0000-0000-000000000001', '00000000-0003-0000-0000-000000000001', '00000000-0003-0000-0001-000000000001');
insert into Loc (ID, Code, Name, Site_ID, WH_ID, InventoryStatus_ID) values ('00000000-0003-0000-0002-000000000002', 'L003-A2', '货架A2', '50000000-0000-0000-0000-000000000001', '00000000-0003-0000-0000-000000000001', '00000000-0003-0000-0001-000000000001');
insert into Loc (ID, Code, Name, Site_ID, WH_ID, InventoryStatus_ID) values ('00000000-0003-0000-0002-000000000003', 'L003-B1', '货架B1', '50000000-0000-0000-0000-000000000001', '00000000-0003-0000-0000-000000000001', '00000000-0003-0000-0001-000000000001');

insert into CntHeader values ('00000000-0003-0000-0003-000000000001', 'PD003-001', '50000000-0000-0000-0000-000000000001', null, 'admin', '2026-12-01 08:00:00');
insert into CntHeader values ('00000000-0003-0000-0003-000000000002', 'PD003-002', '50000000-0000-0000-0000-000000000001', null, 'admin', '2026-11-01 08:00:00');
insert into CntLoc values ('00000000-0003-0000-0004-000000000001', '00000000-0003-0000-0003-000000000001', '00000000-0003-0000-0002-000000000001', '1', '开始盘点：admin', 'admin', '2026-12-01 08:10:00');
insert into CntLoc values ('00000000-0003-0000-0004-000000000002', '00000000-0003-0000-0003-000000000002', '00000000-0003-0000-0002-000000000001', '3', '审核：admin', 'admin', '2026-11-02 17:00:00');
with recursive n(i) as (select 101 union all select i + 1 from n where i < 112)
insert into CntHeader select '00000000-0003-0000-0003-000000000' || i, 'PD003-' || i, '50000000-0000-0000-0000-000000000001', null, 'admin', '2026-10-01 08:00:00' from n;
insert into CntLoc select '00000000-0003-0000-0004-000000000' || substr(ID, -3), ID, '00000000-0003-0000-0002-000000000003', '3', '审核：admin', 'admin', '2026-10-02 17:00:00'
    from CntHeader where Number like 'PD003-1%';
