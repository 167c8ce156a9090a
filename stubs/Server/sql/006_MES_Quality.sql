-- 006 MES, quality, scrap, shop floor and labels: the screens' settings and code rules, list boxes, messages, and seed:
-- executive order EO006-201 (two steps, four pieces to label), its tickets WO006-201 .. 205 (201 and 202 complete, not inspected;
-- 203 .. 205 inspected by QO006-203 .. 205), scrap order SC006-201, staff E006-201 and E006-202 (on WS006-01's open day shift),
-- supplier V006-201, PID registrations PR006-201 and PR006-202.
insert into SYS_FuncD values ('MES_ProcessOrder', 'Setting', '', '员工卡号前缀');
insert into SYS_FuncD values ('MES_RegisterOrder', 'Setting', 'Staff,On,', '登记类型,登记状态,卡号前缀');
insert into SYS_FuncD values ('MES_Suspend', 'Setting', '', '员工卡号前缀');
insert into SYS_FuncD values ('MES_PIDRegister', 'MES_CheckType', 'PID', '检验组');
insert into SYS_CodeRules (ID, Code, Name, Prefix, DateFormat, SerialLength) values ('90000000-0000-0000-0006-000000000201', 'MES_QualityOrder', '工票质检单', 'QO', 'yyMMdd', 3);
insert into SYS_CodeRules (ID, Code, Name, Prefix, DateFormat, SerialLength) values ('90000000-0000-0000-0006-000000000202', 'MES_Scrap', '不良报废单', 'BF', 'yyMMdd', 3);
update SYS_Menu set CodeRules_ID = '90000000-0000-0000-0006-000000000201' where Func_ID in ('MES_QualityOrder', 'MES_NoQualityOrder');
update SYS_Menu set CodeRules_ID = '90000000-0000-0000-0006-000000000202' where Func_ID = 'MES_Scrap';
-- 工单标签打印 prints a work order's labels (format F006-EO) on the Bluetooth printer BT006.
insert into MDC_PrintOption values ('MES_ExecutivePrint', '工单标签', 'S01', null, 'F006-EO', 'BT006', 'PrintDirectly', 1, 'Code', null);
insert into WMS_FormatDetail values ('F006-EO', 1, 1, 1, '追溯码:', null, 'Code');
insert into WMS_FormatDetail values ('F006-EO', 1, 2, 2, 'Code', null, 'Code');
insert into WMS_FormatDetail values ('F006-EO', 2, 1, 1, '工单:', null, 'Code');
insert into WMS_FormatDetail values ('F006-EO', 2, 2, 2, 'Number', null, 'Code');
insert into WMS_FormatDetail values ('F006-EO', 3, 1, 1, '物料:', null, 'Code');
insert into WMS_FormatDetail values ('F006-EO', 3, 2, 2, 'PartCode', null, 'Code');

insert or ignore into SYS_ListBoxDetail values ('MES_QualityOrderStatus', 'Normal', '正常', 'zh_Hans', null, 1);
insert or ignore into SYS_ListBoxDetail values ('MES_QualityOrderStatus', 'Remove', '已返工', 'zh_Hans', null, 2);
insert or ignore into SYS_ListBoxDetail values ('MES_QualityOrderStatus', 'Revoke', '已撤销', 'zh_Hans', null, 3);
-- The reasons' pickers read the zh_CHS rows; the quality order's page shows a waste reason through the client language's.
insert or ignore into SYS_ListBoxDetail select ListBoxDetailID, Code, Name, Lang, null, Sort from (select 'MES_IndWasteReason' as ListBoxDetailID, 'IW01' as Code,
    '加工不良' as Name, 1 as Sort union all select 'MES_IndWasteReason', 'IW02', '操作失误', 2 union all select 'MES_MatWasteReason', 'MW01', '来料不良', 1),
    (select 'zh_CHS' as Lang union all select 'zh_Hans');
insert or ignore into SYS_ListBoxDetail values ('MES_NGReason', 'NG01', '尺寸超差', 'zh_CHS', null, 1);
insert or ignore into SYS_ListBoxDetail values ('MES_NGReason', 'NG02', '表面划伤', 'zh_CHS', null, 2);
insert or ignore into SYS_ListBoxDetail values ('MES_ScarpReason', 'SR01', '无法返修', 'zh_CHS', null, 1);
insert or ignore into SYS_Message values ('NotExistStaff', 'zh_Hans', '员工{0}不存在');
insert or ignore into SYS_Message values ('NotExistRegisterCode', 'zh_Hans', '{0}不存在');
insert or ignore into SYS_Message values ('NotExistStartScatterOrder', 'zh_Hans', '工位没有开工的工票');
insert or ignore into SYS_Message values ('NotExistExecutiveOrder', 'zh_Hans', '工单{0}不存在');
insert or ignore into SYS_Message values ('ScanLabelDisplay', 'zh_Hans', '{4}（{2}）登记成功');

insert into MDC_Shift values (6201, 'D', '白班', 'S01', '08:00:00', '20:00:00', 0);
insert into MDC_Shift values (6202, 'N', '夜班', 'S01', '20:00:00', '08:00:00', 0);
insert into MDC_Staff (ID, StaffCode, StaffName, SiteCode) values ('00000000-0000-0000-0006-000000002061', 'E006-201', '张三', 'S01');
insert into MDC_Staff (ID, StaffCode, StaffName, SiteCode) values ('00000000-0000-0000-0006-000000002062', 'E006-202', '李四', 'S01');
insert into Partner (ID, Code, Name, PartnerType) values ('00000000-0000-0000-0006-000000002091', 'V006-201', '华东铸造', 'Supplier');
insert into MES_ProcessOrder values ('00000000-0000-0000-0006-000000002071', 'WS006-01', 'D', date('now', 'localtime'), 'Open', 'admin', datetime('now', 'localtime'), null, null);
insert into MES_ProcessOrderStaff values ('00000000-0000-0000-0006-000000002072', '00000000-0000-0000-0006-000000002071', 'E006-202', datetime('now', 'localtime'), null);

insert into MES_ExecutiveOrder (ID, Number, PartCode, Qty, ExecutiveOrderStatus, SiteCode, BeginDate, EndDate, CreateUser, CreateDate)
    values ('00000000-0000-0000-0006-000000002001', 'EO006-201', 'P006-01', 4, 'Start', 'S01', '2026-11-20 08:00:00', '2026-12-30 18:00:00', 'admin', '2026-12-01 08:00:00');
insert into MES_ExecutiveOrderRouting (ID, MID, ProcessStep, ProcessStepCode, ProcessStepName, ProcessType, IsProcessCheck, ReportWorkMethod)
    values ('00000000-0000-0000-0006-000000002011', '00000000-0000-0000-0006-000000002001', 10, 'OP10', '机加', 'Machining', 0, 'Manual');
insert into MES_ExecutiveOrderRouting (ID, MID, ProcessStep, ProcessStepCode, ProcessStepName, ProcessType, IsProcessCheck, ReportWorkMethod)
    values ('00000000-0000-0000-0006-000000002012', '00000000-0000-0000-0006-000000002001', 20, 'OP20', '清洗', 'Machining', 0, 'Manual');
-- Tickets at WS006-02: 201 (48 good, 2 bad) and 202 complete; 203 .. 205 inspected.
insert into MES_ScatterOrder (ID, Number, ExecutiveOrderID, ProcessStep, PartCode, Qty, OKQty, NGQty, ScatterOrderStatus, WorkStationID, OrderDate, StartDate,
    EndDate, IsComplete, QualifiedQty, IndustrialWasteQty, WasteQty, CreateUser, CreateDate)
    select '00000000-0000-0000-0006-00000000202' || (n - 200), 'WO006-' || n, '00000000-0000-0000-0006-000000002001', step, 'P006-01', qty, ok, ng, status,
        '00000000-0000-0000-0006-000000000402', '2026-12-05 08:00:00', '2026-12-05 09:00:00', '2026-12-06 17:00:00', status = 'Inspected', good, iw, w,
        'admin', '2026-12-05 08:00:00'
    from (select 201 as n, 10 as step, 50 as qty, 48 as ok, 2 as ng, 'Complete' as status, 0 as good, 0 as iw, 0 as w
        union all select 202, 20, 20, 20, 0, 'Complete', 0, 0, 0
        union all select 203, 10, 40, 37, 3, 'Inspected', 37, 2, 1
        union all select 204, 20, 30, 30, 0, 'Inspected', 30, 0, 0
        union all select 205, 10, 25, 20, 5, 'Inspected', 20, 3, 2);
insert into MES_QualityOrder (ID, Number, ScatterOrderID, QualifiedQty, QualityOrderStatus, CreateUser, CreateDate)
    select '00000000-0000-0000-0006-00000000203' || (n - 200), 'QO006-' || n, '00000000-0000-0000-0006-00000000202' || (n - 200), good, 'Normal', 'admin',
        '2026-12-07 10:00:00' from (select 203 as n, 37 as good union all select 204, 30 union all select 205, 20);
insert into MES_QualityOrderIndustrial (ID, MID, IndustrialWasteQty, IndustrialWasteReason, OwnerCode, OwnerName, CreateUser, CreateDate)
    values ('00000000-0000-0000-0006-000000002043', '00000000-0000-0000-0006-000000002033', 2, 'IW01', 'E006-201', '张三', 'admin', '2026-12-07 10:00:00');
insert into MES_QualityOrderWaste (ID, MID, WasteQty, WasteReason, WasteSupplierCode, WasteSupplierName, CreateUser, CreateDate)
    values ('00000000-0000-0000-0006-000000002044', '00000000-0000-0000-0006-000000002033', 1, 'MW01', 'V006-201', '华东铸造', 'admin', '2026-12-07 10:00:00');
insert into MES_QualityOrderIndustrial (ID, MID, IndustrialWasteQty, IndustrialWasteReason, OwnerCode, OwnerName, CreateUser, CreateDate)
    values ('00000000-0000-0000-0006-000000002045', '00000000-0000-0000-0006-000000002035', 3, 'IW02', 'E006-202', '李四', 'admin', '2026-12-07 10:00:00');
insert into MES_QualityOrderWaste (ID, MID, WasteQty, WasteReason, WasteSupplierCode, WasteSupplierName, CreateUser, CreateDate)
    values ('00000000-0000-0000-0006-000000002046', '00000000-0000-0000-0006-000000002035', 2, 'MW01', 'V006-201', '华东铸造', 'admin', '2026-12-07 10:00:00');
-- SC006-201 scraps 2 of QO006-205's 5 bad pieces.
insert into MES_ScatterOrderScrap (ID, Number, SiteCode, SourceOrderID, DutyProcessStepID, DutySupplierCode, PartCode, ScrapDate, CreateUser, CreateDate)
    values ('00000000-0000-0000-0006-000000002051', 'SC006-201', 'S01', '00000000-0000-0000-0006-000000002035', '00000000-0000-0000-0006-000000002011',
        'V006-201', 'P006-01', '2026-12-08 10:00:00', 'admin', '2026-12-08 10:00:00');
insert into MES_ScatterOrderScrapDetail (ID, MID, Line, ScarpQty, ScarpLot, NGReason, ScarpReason, CreateUser, CreateDate)
    values ('00000000-0000-0000-0006-000000002052', '00000000-0000-0000-0006-000000002051', 1, 2, 'L261205', 'NG01', 'SR01', 'admin', '2026-12-08 10:00:00');

-- PID registrations of the check group PID: PR006-201 holds its PID's piece, PR006-202 two pieces.
insert into MES_PIDRegister (ID, Number, CheckGroup, SiteCode, PID, PartCode, Remark, IsND, IsGL, CreateUser, CreateDate, UpdateUser, UpdateDate)
    values ('00000000-0000-0000-0006-000000002081', 'PR006-201', 'PID', 'S01', 'PID006-201', 'P006-01', '首件', 1, 0, 'admin', '2026-12-09 10:00:00', null, null);
insert into MES_PIDRegister (ID, Number, CheckGroup, SiteCode, PID, PartCode, Remark, IsND, IsGL, CreateUser, CreateDate, UpdateUser, UpdateDate)
    values ('00000000-0000-0000-0006-000000002082', 'PR006-202', 'PID', 'S01', 'PID006-202', 'P006-02', '混装', 1, 1, 'admin', '2026-12-10 10:00:00',
        'user', '2026-12-11 10:00:00');
insert into MES_PIDRegisterDetail values ('00000000-0000-0000-0006-000000002083', '00000000-0000-0000-0006-000000002082', 'PID006-202-1', 'P006-01', 1);
insert into MES_PIDRegisterDetail values ('00000000-0000-0000-0006-000000002084', '00000000-0000-0000-0006-000000002082', 'PID006-202-2', 'P006-02', 1);
insert into MES_PIDRegisterDetail values ('00000000-0000-0000-0006-000000002085', '00000000-0000-0000-0006-000000002081', 'PID006-201', 'P006-01', 1);
-- Their PIDs, pieces of EO006-201 and EO006-002 (not packed).
insert into WMS_PID (PID, ExecutiveOrderNumber, SiteCode, PartCode) values ('PID006-201', 'EO006-201', 'S01', 'P006-01'), ('PID006-202', 'EO006-002', 'S01', 'P006-02');

-- PID登记: the menu's code rule numbers a new registration; PID006-301, a piece of EO006-201, to register.
insert into SYS_CodeRules (ID, Code, Name, Prefix, DateFormat, SerialLength) values ('90000000-0000-0000-0006-000000000203', 'MES_PIDRegister', 'PID登记单', 'PR', 'yyMMdd', 3);
update SYS_Menu set CodeRules_ID = '90000000-0000-0000-0006-000000000203' where Func_ID = 'MES_PIDRegister';
insert into WMS_PID (PID, ExecutiveOrderNumber, SiteCode, PartCode) values ('PID006-301', 'EO006-201', 'S01', 'P006-01');
