-- 006 MES, work tickets and reporting: the screens' settings and code rules, the repair screen as 006 finds it, list boxes,
-- and seed: executive orders EO006-101 (two steps) and EO006-102, tickets WO006-101 .. 107 at admin's station WS006-01 (WO006-105
-- released to no station), reports of WO006-106, staff E006-101, a tooling, piece prices, the product PID006-101's way.
insert into SYS_FuncD values ('MES_Launch', 'Setting', 'Release,Register,Start,Pause,Stop', '开工列出的工票状态');
insert into SYS_FuncD values ('MES_Submitted', 'Setting', '1', '列出待报工工票');
insert into SYS_CodeRules (ID, Code, Name, Prefix, DateFormat, SerialLength) values ('90000000-0000-0000-0006-000000000101', 'MES_ScatterOrder', '工序工票', 'SO', 'yyMMdd', 3);
insert into SYS_CodeRules (ID, Code, Name, Prefix, DateFormat, SerialLength) values ('90000000-0000-0000-0006-000000000102', 'MES_Submitted', '报工单', 'BG', 'yyMMdd', 3);
update SYS_Menu set CodeRules_ID = '90000000-0000-0000-0006-000000000101' where Func_ID = 'MES_ScatterOrder';
update SYS_Menu set CodeRules_ID = '90000000-0000-0000-0006-000000000102' where Func_ID = 'MES_Submitted';
-- 报修 (FrmLaunchEdit) finds 007's report screen by its command and stage.
insert into SYS_FuncType values ('MRO_Repair10', 4, 'MUYAMRO.FrmRepairOrderList');

insert or ignore into SYS_ListBoxDetail values ('MES_ScatterOrderStatus', 'New', '新建', 'zh_Hans', null, 8);
insert or ignore into SYS_ListBoxDetail values ('MES_ProcessStatus', 'Normal', '正常', 'zh_Hans', null, 1);
insert or ignore into SYS_ListBoxDetail values ('MES_ProcessStatus', 'Complete', '完工', 'zh_Hans', null, 2);
insert or ignore into SYS_ListBoxDetail values ('MES_ProcessStatus', 'Remove', '已撤销', 'zh_Hans', null, 3);
insert or ignore into SYS_ListBoxDetail values ('MES_ExecutiveOrderStatus', 'Register', '已派工', 'zh_Hans', null, 4);
insert or ignore into SYS_ListBoxDetail values ('PriceMode', 'Piece', '计件', 'zh_Hans', null, 1);
insert or ignore into SYS_Message values ('Detail', 'zh_Hans', '详细');
insert or ignore into SYS_Message values ('Hist', 'zh_Hans', '历史');
insert or ignore into SYS_Message values ('New', 'zh_Hans', '新建');

insert into MDC_Department (ID, DepartmentCode, DepartmentName, SiteCode) values ('00000000-0000-0000-0006-000000001091', 'D006-101', '装配车间', 'S01');
insert into MDC_Staff (ID, StaffCode, StaffName, SiteCode, DepartmentCode) values ('00000000-0000-0000-0006-000000001092', 'E006-101', '李师傅', 'S01', 'D006-101');
insert into MDC_Tooling (ID, DeviceCode, DeviceName, SiteCode) values ('00000000-0000-0000-0006-000000001093', 'TL006-101', '压装夹具', 'S01');
insert into MES_PiecePrice values ('P006-01', 'OP110', 'Piece', 0.5);
insert into MES_PiecePrice values ('P006-01', 'OP120', 'Piece', 0.8);

insert into MES_ExecutiveOrder (ID, Number, PartCode, Qty, ExecutiveOrderStatus, SiteCode, BeginDate, EndDate, CreateUser, CreateDate)
    values ('00000000-0000-0000-0006-000000001011', 'EO006-101', 'P006-01', 200, 'Register', 'S01', '2026-11-20 08:00:00', '2026-12-30 18:00:00', 'admin', '2026-12-01 08:00:00');
insert into MES_ExecutiveOrder (ID, Number, PartCode, Qty, ExecutiveOrderStatus, SiteCode, BeginDate, EndDate, CreateUser, CreateDate)
    values ('00000000-0000-0000-0006-000000001012', 'EO006-102', 'P006-02', 80, 'Register', 'S01', '2026-11-21 08:00:00', '2026-12-30 18:00:00', 'admin', '2026-12-02 08:00:00');
insert into MES_ExecutiveOrderRouting (ID, MID, ProcessStep, ProcessStepCode, ProcessStepName, ProcessType, IsProcessCheck, ReportWorkMethod)
    values ('00000000-0000-0000-0006-000000001021', '00000000-0000-0000-0006-000000001011', 10, 'OP110', '压装', 'Assembly', 0, 'Manual');
insert into MES_ExecutiveOrderRouting (ID, MID, ProcessStep, ProcessStepCode, ProcessStepName, ProcessType, IsProcessCheck, ReportWorkMethod)
    values ('00000000-0000-0000-0006-000000001022', '00000000-0000-0000-0006-000000001011', 20, 'OP120', '包装', 'Assembly', 0, 'Manual');
insert into MES_ExecutiveOrderRouting (ID, MID, ProcessStep, ProcessStepCode, ProcessStepName, ProcessType, IsProcessCheck, ReportWorkMethod)
    values ('00000000-0000-0000-0006-000000001023', '00000000-0000-0000-0006-000000001012', 10, 'OP110', '压装', 'Assembly', 0, 'Manual');
-- Tickets: 101 registered (to start), 102 and 103 started (to pause, to report), 104 registered (to void), 105 released (to
-- dispatch), 106 complete with two reports by admin for E006-101, 107 the next step started; EO006-102 has 30 of its 80 in 108.
insert into MES_ScatterOrder (ID, Number, ExecutiveOrderID, ProcessStep, PartCode, Qty, OKQty, NGQty, ScatterOrderStatus, WorkStationID, DeviceCode, OrderDate, StartDate, EndDate, CreateUser, CreateDate)
    select '00000000-0000-0000-0006-00000000100' || (n - 100), 'WO006-' || n, '00000000-0000-0000-0006-00000000101' || e, step, part, qty, ok, ng, status,
        case when n = 105 then null else '00000000-0000-0000-0006-000000000401' end, device, '2026-12-03 08:00:00', started, ended, 'admin', '2026-12-03 08:00:00'
    from (select 101 as n, 1 as e, 10 as step, 'P006-01' as part, 20 as qty, 0 as ok, 0 as ng, 'Register' as status, 'SB006-01' as device, null as started, null as ended
        union all select 102, 1, 10, 'P006-01', 40, 0, 0, 'Start', 'SB006-01', '2026-12-03 09:00:00', null
        union all select 103, 1, 10, 'P006-01', 30, 0, 0, 'Start', 'SB006-02', '2026-12-03 09:00:00', null
        union all select 104, 1, 10, 'P006-01', 10, 0, 0, 'Register', null, null, null
        union all select 105, 1, 10, 'P006-01', 20, 0, 0, 'Release', null, null, null
        union all select 106, 1, 10, 'P006-01', 50, 48, 2, 'Complete', 'SB006-01', '2026-12-03 09:00:00', '2026-12-04 17:00:00'
        union all select 107, 1, 20, 'P006-01', 50, 0, 0, 'Start', null, '2026-12-05 09:00:00', null
        union all select 108, 2, 10, 'P006-02', 30, 0, 0, 'Register', null, null, null);
insert into MES_Submitted (ID, Number, ScatterOrderNumber, ProcessStep, ProcessStatus, EffectiveDate, StaffCode, CreateUser, CreateDate)
    values ('00000000-0000-0000-0006-000000001041', 'BG006-101', 'WO006-106', 'OP110', 'Normal', datetime('now', 'localtime', '-2 days'), 'E006-101', 'admin', datetime('now', 'localtime', '-2 days'));
insert into MES_Submitted (ID, Number, ScatterOrderNumber, ProcessStep, ProcessStatus, EffectiveDate, StaffCode, CreateUser, CreateDate)
    values ('00000000-0000-0000-0006-000000001042', 'BG006-102', 'WO006-106', 'OP110', 'Complete', datetime('now', 'localtime', '-1 days'), 'E006-101', 'admin', datetime('now', 'localtime', '-1 days'));
insert into MES_SubmittedDetail (ID, MID, Status, EmployeesQty, ProcessingQty, IsProductQty, NoProduct, CreateUser, CreateDate)
    values ('00000000-0000-0000-0006-000000001051', '00000000-0000-0000-0006-000000001041', 'JG', 1, 30, 29, 1, 'admin', datetime('now', 'localtime', '-2 days'));
insert into MES_SubmittedDetail (ID, MID, Status, EmployeesQty, ProcessingQty, IsProductQty, NoProduct, CreateUser, CreateDate)
    values ('00000000-0000-0000-0006-000000001052', '00000000-0000-0000-0006-000000001042', 'JG', 1, 20, 19, 1, 'admin', datetime('now', 'localtime', '-1 days'));
-- PID006-101 went through WO006-106 (step 10) and is in WO006-107 (step 20).
insert into MES_PIDProcess values ('00000000-0000-0000-0006-000000001061', 'PID006-101', '00000000-0000-0000-0006-000000001006', 'Complete', 'admin', '2026-12-04 10:00:00');
insert into MES_PIDProcess values ('00000000-0000-0000-0006-000000001062', 'PID006-101', '00000000-0000-0000-0006-000000001007', 'Start', 'admin', '2026-12-05 10:00:00');
-- The drawing of EO006-101's step 10 (a blank placeholder image, stubs/Server/files/Drawing/).
insert into MDC_FileLists values ('00000000-0000-0000-0006-000000001071', 'EO006-101-OP110.png', 0, 'Drawing');
insert into MDC_Record_File values ('00000000-0000-0000-0006-000000001072', '00000000-0000-0000-0006-000000001021', '00000000-0000-0000-0006-000000001071');

-- The pickers of FrmLaunchEdit (工作中心) and FrmScatterOrderEdit (班组): S01's work centres and shift groups.
insert into MDC_WorkCenter (ID, WorkCenterCode, WorkCenterName, SiteCode) values ('00000000-0000-0000-0006-000000002301', 'WC006-01', '装配中心', 'S01'),
    ('00000000-0000-0000-0006-000000002302', 'WC006-02', '包装中心', 'S01');
insert into MDC_ShiftGroup (ID, ShiftGroupCode, ShiftGroupName, SiteCode) values ('00000000-0000-0000-0006-000000002311', 'G006-01', '甲班', 'S01'),
    ('00000000-0000-0000-0006-000000002312', 'G006-02', '乙班', 'S01');
