-- 007 MRO: patrol and maintenance tasks, repair orders. Menus under the 设备维修 tile; the repair list once per stage (FuncD Setting).
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000701', 'MRO_PatrolTaskList', '巡检任务', 'MRO.PatrolTaskList', null, 'FrmPatrolTaskList', 'e0000000-0000-0000-0000-000000000007', 'f0000000-0000-0000-0001-000000000701', null, null, 'mro', 0, 701, null, null, 'b0000000-0000-0000-0000-000000000007');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000702', 'MRO_PatrolTask', '巡检执行', 'MRO.PatrolTask', null, 'FrmPatrolTask', 'e0000000-0000-0000-0000-000000000007', 'f0000000-0000-0000-0001-000000000702', null, null, 'mro', 0, 702, null, null, 'b0000000-0000-0000-0000-000000000007');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000703', 'MRO_MaintainTaskList', '保养任务', 'MRO.MaintainTaskList', null, 'FrmMaintainTaskList', 'e0000000-0000-0000-0000-000000000007', 'f0000000-0000-0000-0001-000000000703', null, null, 'mro', 0, 703, null, null, 'b0000000-0000-0000-0000-000000000007');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000704', 'MRO_MaintainTask', '保养执行', 'MRO.MaintainTask', null, 'FrmMaintainTask', 'e0000000-0000-0000-0000-000000000007', 'f0000000-0000-0000-0001-000000000704', null, null, 'mro', 0, 704, null, null, 'b0000000-0000-0000-0000-000000000007');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000705', 'MRO_Repair10', '设备报修', 'MRO.RepairOrderList10', null, 'FrmRepairOrderList', 'e0000000-0000-0000-0000-000000000007', 'f0000000-0000-0000-0001-000000000705', '90000000-0000-0000-0007-000000000001', null, 'mro', 0, 705, null, null, 'b0000000-0000-0000-0000-000000000007');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000706', 'MRO_Repair20', '维修接单', 'MRO.RepairOrderList20', null, 'FrmRepairOrderList', 'e0000000-0000-0000-0000-000000000007', 'f0000000-0000-0000-0001-000000000706', null, null, 'mro', 0, 706, null, null, 'b0000000-0000-0000-0000-000000000007');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000707', 'MRO_Repair30', '维修到场', 'MRO.RepairOrderList30', null, 'FrmRepairOrderList', 'e0000000-0000-0000-0000-000000000007', 'f0000000-0000-0000-0001-000000000707', null, null, 'mro', 0, 707, null, null, 'b0000000-0000-0000-0000-000000000007');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000708', 'MRO_Repair40', '维修完工', 'MRO.RepairOrderList40', null, 'FrmRepairOrderList', 'e0000000-0000-0000-0000-000000000007', 'f0000000-0000-0000-0001-000000000708', null, null, 'mro', 0, 708, null, null, 'b0000000-0000-0000-0000-000000000007');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000709', 'MRO_Repair50', '维修验收', 'MRO.RepairOrderList50', null, 'FrmRepairOrderList', 'e0000000-0000-0000-0000-000000000007', 'f0000000-0000-0000-0001-000000000709', null, null, 'mro', 0, 709, null, null, 'b0000000-0000-0000-0000-000000000007');

-- Settings: the task lists show the open tasks; each repair list its stage.
insert into SYS_FuncD values ('MRO_PatrolTaskList', 'MES_CheckStatus', 'NotCheck,Checking', '列出的任务状态');
insert into SYS_FuncD values ('MRO_MaintainTaskList', 'MES_CheckStatus', 'NotCheck,Checking', '列出的任务状态');
insert into SYS_FuncD values ('MRO_Repair10', 'Setting', '10', '报修');
insert into SYS_FuncD values ('MRO_Repair20', 'Setting', '20', '接单');
insert into SYS_FuncD values ('MRO_Repair30', 'Setting', '30', '到场');
insert into SYS_FuncD values ('MRO_Repair40', 'Setting', '40', '完工');
insert into SYS_FuncD values ('MRO_Repair50', 'Setting', '50', '验收');
insert into SYS_CodeRules (ID, Code, Name, Prefix, DateFormat, SerialLength) values ('90000000-0000-0000-0007-000000000001', 'MRO_RepairOrder', '设备报修单', 'RO', 'yyMMdd', 3);

insert or ignore into SYS_ListBoxDetail values ('MES_CheckStatus', 'NotCheck', '未检验', 'zh_Hans', null, 1);
insert or ignore into SYS_ListBoxDetail values ('MES_CheckStatus', 'Checking', '检验中', 'zh_Hans', null, 2);
insert or ignore into SYS_ListBoxDetail values ('MES_CheckStatus', 'Checked', '已检验', 'zh_Hans', null, 3);
insert or ignore into SYS_ListBoxDetail values ('MES_CheckStatus', 'CloseCheck', '已关闭', 'zh_Hans', null, 4);
insert or ignore into SYS_ListBoxDetail values ('MES_CheckStatus', 'CancelCheck', '已取消', 'zh_Hans', null, 5);
insert or ignore into SYS_ListBoxDetail values ('RuleType', '0', '判定', 'zh_Hans', null, 1);
insert or ignore into SYS_ListBoxDetail values ('RuleType', '1', '上下限', 'zh_Hans', null, 2);
insert or ignore into SYS_ListBoxDetail values ('RuleType', '2', '匹配字符', 'zh_Hans', null, 3);
insert or ignore into SYS_ListBoxDetail values ('MRO_RepairOrderStatus', '0', '新建', 'zh_Hans', null, 1);
insert or ignore into SYS_ListBoxDetail values ('MRO_RepairOrderStatus', '10', '待接单', 'zh_Hans', null, 2);
insert or ignore into SYS_ListBoxDetail values ('MRO_RepairOrderStatus', '15', '已取消', 'zh_Hans', null, 3);
insert or ignore into SYS_ListBoxDetail values ('MRO_RepairOrderStatus', '20', '已接单', 'zh_Hans', null, 4);
insert or ignore into SYS_ListBoxDetail values ('MRO_RepairOrderStatus', '30', '维修中', 'zh_Hans', null, 5);
insert or ignore into SYS_ListBoxDetail values ('MRO_RepairOrderStatus', '40', '待验收', 'zh_Hans', null, 6);
insert or ignore into SYS_ListBoxDetail values ('MRO_RepairOrderStatus', '50', '已验收', 'zh_Hans', null, 7);
insert or ignore into SYS_ListBoxDetail values ('MRO_FaultType', 'E', '电气故障', 'zh_Hans', null, 1);
insert or ignore into SYS_ListBoxDetail values ('MRO_FaultType', 'M', '机械故障', 'zh_Hans', null, 2);
insert or ignore into SYS_ListBoxDetail values ('MRO_FaultLevel', '1', '一般', 'zh_Hans', null, 1);
insert or ignore into SYS_ListBoxDetail values ('MRO_FaultLevel', '2', '紧急', 'zh_Hans', null, 2);
insert or ignore into SYS_Message values ('NotContext', 'zh_Hans', '暂时没有数据');
insert or ignore into SYS_Message values ('New', 'zh_Hans', '新建');
insert or ignore into SYS_Message values ('NotExistTask', 'zh_Hans', '设备{0}没有待检的任务');
insert or ignore into SYS_Message values ('ExistCheckOrderComplete', 'zh_Hans', '检验项目已全部完成');

-- Master data of site S01: devices, the equipment department, staff (admin is 王工, user is 赵工); admin's and user's site and department.
insert into MDC_Device values ('c0070000-0000-0000-0000-000000000001', 'M007-01', '空压机', 'S01', 0);
insert into MDC_Device values ('c0070000-0000-0000-0000-000000000002', 'M007-02', '冲床', 'S01', 0);
insert into MDC_Department values ('c0070000-0000-0000-0000-000000000011', 'D007-01', '设备部', 'S01', 0);
insert into MDC_Staff values ('c0070000-0000-0000-0000-000000000021', 'E007-01', '王工', 'S01', 'D007-01', 'admin', 0);
insert into MDC_Staff values ('c0070000-0000-0000-0000-000000000022', 'E007-02', '赵工', 'S01', 'D007-01', 'user', 0);
insert or ignore into SYS_UserSetting values ('admin', 'SiteCode', 'S01');
insert or ignore into SYS_UserSetting values ('admin', 'Department', 'D007-01');
insert or ignore into SYS_UserSetting values ('user', 'SiteCode', 'S01');
insert or ignore into SYS_UserSetting values ('user', 'Department', 'D007-01');

-- Patrol task PT007-001 (first planned): 空压机 M007-01 and 冲床 M007-02, three items each (判定, 上下限 0.6~0.8, 匹配字符 M007);
-- PT007-000 checked 空压机 before (its values are the items' history); PT007-101..120 wait on 冲床, so the list has a second page.
-- Maintenance task MT007-001: 空压机, two items.
insert into MRO_Task values ('c0071000-0000-0000-0000-000000000000', 'Patrol', 'PT007-000', 'PP007-01', 'S01', '2026-11-20 08:00:00', '2026-11-20 17:00:00', null, 0, 'admin', '2026-11-19 08:00:00');
insert into MRO_Task values ('c0071000-0000-0000-0000-000000000001', 'Patrol', 'PT007-001', 'PP007-01', 'S01', '2026-11-30 08:00:00', '2026-11-30 17:00:00', null, 0, 'admin', '2026-11-29 08:00:00');
insert into MRO_Task values ('c0072000-0000-0000-0000-000000000001', 'Maintain', 'MT007-001', 'MP007-01', 'S01', '2026-12-01 08:00:00', '2026-12-01 17:00:00', null, 0, 'admin', '2026-11-29 08:00:00');
with recursive n(i) as (select 101 union all select i + 1 from n where i < 120)
insert into MRO_Task select 'c0071000-0000-0000-0000-000000000' || i, 'Patrol', 'PT007-' || i, 'PP007-02', 'S01', date('2026-12-01', '+' || (i - 100) || ' day') || ' 08:00:00',
    date('2026-12-01', '+' || (i - 100) || ' day') || ' 17:00:00', null, 0, 'admin', '2026-11-29 08:00:00' from n;
insert into MRO_TaskDevice values ('c0071100-0000-0000-0000-000000000000', 'c0071000-0000-0000-0000-000000000000', 'M007-01', 'Checked', 'admin', '2026-11-20 09:00:00', '2026-11-20 09:10:00');
insert into MRO_TaskDevice values ('c0071100-0000-0000-0000-000000000001', 'c0071000-0000-0000-0000-000000000001', 'M007-01', 'NotCheck', null, null, null);
insert into MRO_TaskDevice values ('c0071100-0000-0000-0000-000000000002', 'c0071000-0000-0000-0000-000000000001', 'M007-02', 'NotCheck', null, null, null);
insert into MRO_TaskDevice values ('c0072100-0000-0000-0000-000000000001', 'c0072000-0000-0000-0000-000000000001', 'M007-01', 'NotCheck', null, null, null);
insert into MRO_TaskDevice select 'c0071100-0000-0000-0000-000000000' || substr(ID, -3), ID, 'M007-02', 'NotCheck', null, null, null from MRO_Task where Number like 'PT007-1%';
insert into MRO_TaskItem (ID, MID, Sort, DetailDesc, RuleType, TLLimit, TULimit, MatchingString, CheckValue, CheckResult, BeginDate, EndDate, CheckUser)
    select d.ID || '-' || r.Sort, d.ID, r.Sort, r.DetailDesc, r.RuleType, r.TLLimit, r.TULimit, r.MatchingString,
        case when d.CheckStatus = 'Checked' then r.Done end, case when d.CheckStatus = 'Checked' then 1 end,
        case when d.CheckStatus = 'Checked' then d.ActualEndDate end, case when d.CheckStatus = 'Checked' then d.ActualEndDate end,
        case when d.CheckStatus = 'Checked' then d.CheckPerson end
    from MRO_TaskDevice d join MRO_Task t on t.ID = d.MID,
        (select 1 as Sort, '外观无破损' as DetailDesc, '0' as RuleType, 0 as TLLimit, 0 as TULimit, null as MatchingString, '1' as Done
         union all select 2, '气压(MPa)', '1', 0.6, 0.8, null, '0.7' union all select 3, '铭牌编号', '2', 0, 0, 'M007', 'M007-01') r
    where t.TaskType = 'Patrol';
insert into MRO_TaskItem (ID, MID, Sort, DetailDesc, RuleType, TLLimit, TULimit) values ('c0072100-0000-0000-0000-000000000001-1', 'c0072100-0000-0000-0000-000000000001', 1, '润滑油已加注', '0', 0, 0);
insert into MRO_TaskItem (ID, MID, Sort, DetailDesc, RuleType, TLLimit, TULimit) values ('c0072100-0000-0000-0000-000000000001-2', 'c0072100-0000-0000-0000-000000000001', 2, '皮带张紧(mm)', '1', 5, 10);

-- Repair orders of site S01, reported by admin on 空压机, one at each stage the lists act on: RO007-001 reported (20 accepts it),
-- RO007-002 accepted by admin (30 confirms the arrival), RO007-003 arrived (40 finishes the repair), RO007-004 repaired (50 checks it).
insert into MRO_RepairOrder (ID, Number, Status, SiteCode, DepartmentCode, StaffCode, DeviceCode, FaultType, FaultLevel, FaultContent, ReportDate,
    ResponseUser, ResponseTime, ArrivalUser, ArrivalTime, RepaireUser, RepaireTime, CreateUser, CreateDate)
    select 'c0073000-0000-0000-0000-00000000000' || s.n, 'RO007-00' || s.n, s.Status, 'S01', 'D007-01', 'E007-01', 'M007-01', 'M', s.Level, s.Content, '2026-12-01 08:00:00',
        case when s.n >= 2 then 'admin' end, case when s.n >= 2 then '2026-12-01 08:30:00' end,
        case when s.n >= 3 then 'admin' end, case when s.n >= 3 then '2026-12-01 09:00:00' end,
        case when s.n >= 4 then 'admin' end, case when s.n >= 4 then '2026-12-01 11:00:00' end, 'admin', '2026-12-01 08:00:00'
    from (select 1 as n, '10' as Status, '2' as Level, '异响' as Content union all select 2, '20', '1', '漏气' union all select 3, '30', '1', '压力不稳'
          union all select 4, '40', '2', '无法启动') s;
