-- 006 MES: its menu screens (both halves), the settings of the check screens, and the check-order family's seed: parts, work
-- stations, devices, executive orders, tickets, check rules, check orders (two a family, and 21 older ones a list family for its second
-- page), a patrol product's check begun a day ago. admin works at WS006-01 (device SB006-01); user has no work station.
-- Columns: ID, Func_ID, Menu_Name, Menu_Code, Menu_Remark, Object_Item, Upper_ID, Object_ID, CodeRules_ID, Images_ID, Images_Code, IsDialog, Sort,
-- EditPlugin_ID, Object_EditItem, Plugin_ID.
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000601', 'MES_PSCheck', '成品检验', 'MES.PSCheckOrder', null, 'FrmPSCheckOrder', 'e0000000-0000-0000-0000-000000000006', 'f0000000-0000-0000-0001-000000000601', null, null, 'check', 0, 601, null, null, 'b0000000-0000-0000-0000-000000000006');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000602', 'MES_QCSCheck', '来料检验', 'MES.QCSCheckOrder', null, 'FrmQCSCheckOrder', 'e0000000-0000-0000-0000-000000000006', 'f0000000-0000-0000-0001-000000000602', null, null, 'check', 0, 602, null, null, 'b0000000-0000-0000-0000-000000000006');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000603', 'MES_RKCheck', '入库检验', 'MES.RKCheckOrder', null, 'FrmRKCheckOrder', 'e0000000-0000-0000-0000-000000000006', 'f0000000-0000-0000-0001-000000000603', null, null, 'check', 0, 603, null, null, 'b0000000-0000-0000-0000-000000000006');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000604', 'MES_ShipCheck', '出货检验', 'MES.ShipCheckOrder', null, 'FrmShipCheckOrder', 'e0000000-0000-0000-0000-000000000006', 'f0000000-0000-0000-0001-000000000604', null, null, 'check', 0, 604, null, null, 'b0000000-0000-0000-0000-000000000006');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000605', 'MES_SpecialCheck', '专检', 'MES.SpecialCheckOrder', null, 'FrmSpecialCheckOrder', 'e0000000-0000-0000-0000-000000000006', 'f0000000-0000-0000-0001-000000000605', null, null, 'check', 0, 605, null, null, 'b0000000-0000-0000-0000-000000000006');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000606', 'MES_PatrolCheck', '巡检', 'MES.PatrolCheckOrder', null, 'FrmPatrolCheckOrder', 'e0000000-0000-0000-0000-000000000006', 'f0000000-0000-0000-0001-000000000606', null, null, 'check', 0, 606, null, null, 'b0000000-0000-0000-0000-000000000006');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000607', 'MES_ProcessCheck', '工序检验', 'MES.ProcessCheckOrder', null, 'FrmProcessCheckOrder', 'e0000000-0000-0000-0000-000000000006', 'f0000000-0000-0000-0001-000000000607', null, null, 'check', 0, 607, null, null, 'b0000000-0000-0000-0000-000000000006');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000608', 'MES_DeviceCheck', '设备点检', 'MES.DeviceCheckOrder', null, 'FrmDeviceCheckOrder', 'e0000000-0000-0000-0000-000000000006', 'f0000000-0000-0000-0001-000000000608', null, null, 'check', 0, 608, null, null, 'b0000000-0000-0000-0000-000000000006');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000609', 'MES_Launch', '工单开工', 'MES.Launch', null, 'FrmLaunch', 'e0000000-0000-0000-0000-000000000006', 'f0000000-0000-0000-0001-000000000609', null, null, 'mes', 0, 609, null, null, 'b0000000-0000-0000-0000-000000000006');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000610', 'MES_ScatterOrder', '生产派工', 'MES.ScatterOrderList', null, 'FrmScatterOrderList', 'e0000000-0000-0000-0000-000000000006', 'f0000000-0000-0000-0001-000000000610', null, null, 'mes', 0, 610, null, null, 'b0000000-0000-0000-0000-000000000006');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000611', 'MES_Submitted', '完工报工', 'MES.SubmittedList', null, 'FrmSubmittedList', 'e0000000-0000-0000-0000-000000000006', 'f0000000-0000-0000-0001-000000000611', null, null, 'mes', 0, 611, null, null, 'b0000000-0000-0000-0000-000000000006');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000612', 'MES_SubmittedHist', '报工历史', 'MES.SubmittedHist', null, 'FrmSubmittedHist', 'e0000000-0000-0000-0000-000000000006', 'f0000000-0000-0000-0001-000000000612', null, null, 'mes', 0, 612, null, null, 'b0000000-0000-0000-0000-000000000006');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000613', 'MES_PIDTrace', '追溯查询', 'MES.ProcessCheckOrderQuery', null, 'FrmProcessCheckOrderQuery', 'e0000000-0000-0000-0000-000000000006', 'f0000000-0000-0000-0001-000000000613', null, null, 'mes', 0, 613, null, null, 'b0000000-0000-0000-0000-000000000006');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000614', 'MES_QualityOrder', '工票质检', 'MES.QualityOrderList', null, 'FrmQualityOrderList', 'e0000000-0000-0000-0000-000000000006', 'f0000000-0000-0000-0001-000000000614', null, null, 'mes', 0, 614, null, null, 'b0000000-0000-0000-0000-000000000006');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000615', 'MES_NoQualityOrder', '待质检工票', 'MES.NoQualityOrderList', null, 'FrmNoQualityOrderList', 'e0000000-0000-0000-0000-000000000006', 'f0000000-0000-0000-0001-000000000615', null, null, 'mes', 0, 615, null, null, 'b0000000-0000-0000-0000-000000000006');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000616', 'MES_Scrap', '不良报废', 'MES.ScatterOrderScrapList', null, 'FrmScatterOrderScrapList', 'e0000000-0000-0000-0000-000000000006', 'f0000000-0000-0000-0001-000000000616', null, null, 'mes', 0, 616, null, null, 'b0000000-0000-0000-0000-000000000006');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000617', 'MES_ProcessOrder', '上下班', 'MES.ProcessOrder', null, 'FrmProcessOrder', 'e0000000-0000-0000-0000-000000000006', 'f0000000-0000-0000-0001-000000000617', null, null, 'mes', 0, 617, null, null, 'b0000000-0000-0000-0000-000000000006');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000618', 'MES_RegisterOrder', '工单登记', 'MES.RegisterOrder', null, 'FrmRegisterOrder', 'e0000000-0000-0000-0000-000000000006', 'f0000000-0000-0000-0001-000000000618', null, null, 'mes', 0, 618, null, null, 'b0000000-0000-0000-0000-000000000006');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000619', 'MES_Suspend', '生产暂停', 'MES.SuspendOrderWorkStation', null, 'FrmSuspendOrderWorkStation', 'e0000000-0000-0000-0000-000000000006', 'f0000000-0000-0000-0001-000000000619', null, null, 'mes', 0, 619, null, null, 'b0000000-0000-0000-0000-000000000006');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000620', 'MES_Salary', '计件工资', 'MES.SalaryQuery', null, 'FrmSalaryQuery', 'e0000000-0000-0000-0000-000000000006', 'f0000000-0000-0000-0001-000000000620', null, null, 'mes', 0, 620, null, null, 'b0000000-0000-0000-0000-000000000006');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000621', 'MES_ExecutivePrint', '工单标签打印', 'MES.ExecutivePrintList', null, 'FrmExecutivePrintList', 'e0000000-0000-0000-0000-000000000006', 'f0000000-0000-0000-0001-000000000621', null, null, 'mes', 0, 621, null, null, 'b0000000-0000-0000-0000-000000000006');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000622', 'MES_PIDRegister', 'PID登记', 'MES.PIDRegisterList', null, 'FrmPIDRegisterList', 'e0000000-0000-0000-0000-000000000006', 'f0000000-0000-0000-0001-000000000622', null, null, 'mes', 0, 622, null, null, 'b0000000-0000-0000-0000-000000000006');

-- The check screens' settings: MES_CheckType, the check type of the orders listed and of the rules; Setting (巡检) "scan prefix,check type".
insert into SYS_FuncD values ('MES_PSCheck', 'MES_CheckType', 'CompletePS', '成品检验');
insert into SYS_FuncD values ('MES_QCSCheck', 'MES_CheckType', 'QCS', '来料检验');
insert into SYS_FuncD values ('MES_RKCheck', 'MES_CheckType', 'RK', '入库检验');
insert into SYS_FuncD values ('MES_ShipCheck', 'MES_CheckType', 'Ship', '出货检验');
insert into SYS_FuncD values ('MES_SpecialCheck', 'MES_CheckType', 'Special', '专检');
insert into SYS_FuncD values ('MES_PatrolCheck', 'MES_CheckType', 'Patrol', '巡检');
insert into SYS_FuncD values ('MES_PatrolCheck', 'Setting', ',Patrol', '扫描前缀,检验类型');
insert into SYS_FuncD values ('MES_ProcessCheck', 'MES_CheckType', 'Process', '工序检验');
insert into SYS_FuncD values ('MES_DeviceCheck', 'MES_CheckType', 'Device', '设备点检');
-- admin's work station and device: the screens read them as Default.<SetID> (Session.GetUserSetting), the tickets' SQL as WorkStation.
insert into SYS_UserSetting values ('admin', 'Default.WorkStation', 'WS006-01');
insert into SYS_UserSetting values ('admin', 'Default.DeviceCode', 'SB006-01');
insert into SYS_UserSetting values ('admin', 'WorkStation', 'WS006-01');

insert or ignore into SYS_ListBoxDetail values ('MES_CheckStatus', 'NotCheck', '未检验', 'zh_Hans', null, 1);
insert or ignore into SYS_ListBoxDetail values ('MES_CheckStatus', 'Checking', '检验中', 'zh_Hans', null, 2);
insert or ignore into SYS_ListBoxDetail values ('MES_CheckStatus', 'Checked', '已检验', 'zh_Hans', null, 3);
insert or ignore into SYS_ListBoxDetail values ('MES_CheckStatus', 'CloseCheck', '已关闭', 'zh_Hans', null, 4);
insert or ignore into SYS_ListBoxDetail values ('MES_CheckStatus', 'CancelCheck', '已取消', 'zh_Hans', null, 5);
insert or ignore into SYS_ListBoxDetail values ('WMS_CheckMethod', 'Check', '检验', 'zh_Hans', null, 1);
insert or ignore into SYS_ListBoxDetail values ('WMS_CheckMethod', 'RepeatCheck', '重检', 'zh_Hans', null, 2);
insert or ignore into SYS_ListBoxDetail values ('WMS_CheckMethod', 'CompleteCheck', '让步接收', 'zh_Hans', null, 3);
insert or ignore into SYS_ListBoxDetail values ('WMS_CheckMethod', 'ExemptCheck', '免检', 'zh_Hans', null, 4);
insert or ignore into SYS_ListBoxDetail values ('RuleType', '0', '判定', 'zh_Hans', null, 1);
insert or ignore into SYS_ListBoxDetail values ('RuleType', '1', '上下限', 'zh_Hans', null, 2);
insert or ignore into SYS_ListBoxDetail values ('RuleType', '2', '匹配字符', 'zh_Hans', null, 3);
insert or ignore into SYS_ListBoxDetail values ('MES_InputType', 'Manual', '手工', 'zh_Hans', null, 1);
insert or ignore into SYS_ListBoxDetail values ('MES_InputType', 'Interface', '接口', 'zh_Hans', null, 2);
insert or ignore into SYS_ListBoxDetail values ('MES_ScatterOrderStatus', 'Release', '下达', 'zh_Hans', null, 1);
insert or ignore into SYS_ListBoxDetail values ('MES_ScatterOrderStatus', 'Register', '派工', 'zh_Hans', null, 2);
insert or ignore into SYS_ListBoxDetail values ('MES_ScatterOrderStatus', 'Start', '开工', 'zh_Hans', null, 3);
insert or ignore into SYS_ListBoxDetail values ('MES_ScatterOrderStatus', 'Pause', '暂停', 'zh_Hans', null, 4);
insert or ignore into SYS_ListBoxDetail values ('MES_ScatterOrderStatus', 'Stop', '停止', 'zh_Hans', null, 5);
insert or ignore into SYS_ListBoxDetail values ('MES_ScatterOrderStatus', 'Complete', '完工', 'zh_Hans', null, 6);
insert or ignore into SYS_ListBoxDetail values ('MES_ScatterOrderStatus', 'Inspected', '已质检', 'zh_Hans', null, 7);

insert or ignore into SYS_Message values ('NotContext', 'zh_Hans', '暂时没有数据');
insert or ignore into SYS_Message values ('NotExistsWorkStation', 'zh_Hans', '未设置工位，请先设置用户的工位');
insert or ignore into SYS_Message values ('ExistCheckOrderComplete', 'zh_Hans', '检验项目已全部完成');
insert or ignore into SYS_Message values ('NotExistCheckOrder', 'zh_Hans', '检验单不存在');
insert or ignore into SYS_Message values ('NotExistScatterOrder', 'zh_Hans', '工序工票不存在或未在本工位开工');
insert or ignore into SYS_Message values ('NotExistDevice', 'zh_Hans', '设备{0}不存在');
insert or ignore into SYS_Message values ('NotExistCheckRule', 'zh_Hans', '{0}没有检验标准');
insert or ignore into SYS_Message values ('CheckOrderClosed', 'zh_Hans', '检验单已完成或已关闭');
insert or ignore into SYS_Message values ('PIDChecked', 'zh_Hans', '{0}已检验');
insert or ignore into SYS_Message values ('NotExistCheckItem', 'zh_Hans', '检验项目不存在');
insert or ignore into SYS_Message values ('CheckValueEmpty', 'zh_Hans', '检验值不能为空');
insert or ignore into SYS_Message values ('RepeatCheckSuccess', 'zh_Hans', '已重检，检验单重新待检');
insert or ignore into SYS_Message values ('CompleteCheckSuccess', 'zh_Hans', '已让步接收');
insert or ignore into SYS_Message values ('ExemptCheckSuccess', 'zh_Hans', '已免检');

insert into Part (ID, Code, Name, Spec, UM) values ('00000000-0000-0000-0006-000000000001', 'P006-01', '齿轮箱体', 'GB-200', 'PCS');
insert into Part (ID, Code, Name, Spec, UM) values ('00000000-0000-0000-0006-000000000002', 'P006-02', '电机端盖', 'EC-80', 'PCS');
insert into MDC_WorkStation values ('00000000-0000-0000-0006-000000000401', 'WS006-01', '装配一工位', 'S01', 'Assembly', 0);
insert into MDC_WorkStation values ('00000000-0000-0000-0006-000000000402', 'WS006-02', '装配二工位', 'S01', 'Assembly', 0);
insert into MDC_Device values ('00000000-0000-0000-0006-000000000501', 'SB006-01', '压装机', 'S01', 0);
insert into MDC_Device values ('00000000-0000-0000-0006-000000000502', 'SB006-02', '拧紧机', 'S01', 0);

-- Executive orders, their steps (OP10 checked by product), and tickets: WO006-001 started at WS006-01, WO006-002 registered there,
-- WO006-003 started at WS006-02.
insert into MES_ExecutiveOrder values ('00000000-0000-0000-0006-000000000101', 'EO006-001', 'P006-01', 100, 'Start', 'S01', null, '2026-11-01 08:00:00', '2026-12-20 18:00:00', 0, 0, 'admin', '2026-12-01 08:00:00');
insert into MES_ExecutiveOrder values ('00000000-0000-0000-0006-000000000102', 'EO006-002', 'P006-02', 60, 'Start', 'S01', null, '2026-11-02 08:00:00', '2026-12-22 18:00:00', 0, 0, 'admin', '2026-12-02 08:00:00');
insert into MES_ExecutiveOrderRouting values ('00000000-0000-0000-0006-000000000201', '00000000-0000-0000-0006-000000000101', 10, 'OP10', '装配', 'Assembly', 1, 'Manual');
insert into MES_ExecutiveOrderRouting values ('00000000-0000-0000-0006-000000000202', '00000000-0000-0000-0006-000000000101', 20, 'OP20', '终检', 'Assembly', 0, 'Manual');
insert into MES_ExecutiveOrderRouting values ('00000000-0000-0000-0006-000000000203', '00000000-0000-0000-0006-000000000102', 10, 'OP10', '装配', 'Assembly', 1, 'Manual');
insert into MES_ScatterOrder (ID, Number, ExecutiveOrderID, ProcessStep, PartCode, Qty, ScatterOrderStatus, WorkStationID, DeviceCode, OrderDate, StartDate, CreateUser, CreateDate)
    values ('00000000-0000-0000-0006-000000000301', 'WO006-001', '00000000-0000-0000-0006-000000000101', 10, 'P006-01', 50, 'Start', '00000000-0000-0000-0006-000000000401', 'SB006-01', '2026-12-01 08:00:00', '2026-12-01 09:00:00', 'admin', '2026-12-01 08:00:00');
insert into MES_ScatterOrder (ID, Number, ExecutiveOrderID, ProcessStep, PartCode, Qty, ScatterOrderStatus, WorkStationID, OrderDate, CreateUser, CreateDate)
    values ('00000000-0000-0000-0006-000000000302', 'WO006-002', '00000000-0000-0000-0006-000000000101', 20, 'P006-01', 50, 'Register', '00000000-0000-0000-0006-000000000401', '2026-12-01 08:00:00', 'admin', '2026-12-01 08:00:00');
insert into MES_ScatterOrder (ID, Number, ExecutiveOrderID, ProcessStep, PartCode, Qty, ScatterOrderStatus, WorkStationID, OrderDate, StartDate, CreateUser, CreateDate)
    values ('00000000-0000-0000-0006-000000000303', 'WO006-003', '00000000-0000-0000-0006-000000000102', 10, 'P006-02', 60, 'Start', '00000000-0000-0000-0006-000000000402', '2026-12-02 08:00:00', '2026-12-02 09:00:00', 'admin', '2026-12-02 08:00:00');

-- Check rules of each check type: a judged item (OK/NG), and a value within limits, a text, or (巡检) the hours since the product's check
-- began, read by CheckRuleMethod.GetIntervalTime: at least 2.
insert into MES_CheckRule values ('00000000-0000-0000-0006-000000000601', 'R006-CompletePS', '成品检验标准', 'CompletePS', null, null);
insert into MES_CheckRuleDetail values ('00000000-0000-0000-0006-0000000007011', '00000000-0000-0000-0006-000000000601', 1, '外观无划伤', '0', null, null, null, null, null, null, null);
insert into MES_CheckRuleDetail values ('00000000-0000-0000-0006-0000000007012', '00000000-0000-0000-0006-000000000601', 2, '总长', '1', 99.5, 100.5, null, 'Manual', 'mm', null, null);
insert into MES_CheckRule values ('00000000-0000-0000-0006-000000000602', 'R006-QCS', '来料检验标准', 'QCS', null, null);
insert into MES_CheckRuleDetail values ('00000000-0000-0000-0006-0000000007021', '00000000-0000-0000-0006-000000000602', 1, '外观无锈蚀', '0', null, null, null, null, null, null, null);
insert into MES_CheckRuleDetail values ('00000000-0000-0000-0006-0000000007022', '00000000-0000-0000-0006-000000000602', 2, '硬度', '1', 20, 30, null, 'Manual', 'HRC', null, null);
insert into MES_CheckRule values ('00000000-0000-0000-0006-000000000603', 'R006-RK', '入库检验标准', 'RK', null, null);
insert into MES_CheckRuleDetail values ('00000000-0000-0000-0006-0000000007031', '00000000-0000-0000-0006-000000000603', 1, '包装完好', '0', null, null, null, null, null, null, null);
insert into MES_CheckRuleDetail values ('00000000-0000-0000-0006-0000000007032', '00000000-0000-0000-0006-000000000603', 2, '箱重', '1', 9.5, 10.5, null, 'Manual', 'kg', null, null);
insert into MES_CheckRule values ('00000000-0000-0000-0006-000000000604', 'R006-Ship', '出货检验标准', 'Ship', null, null);
insert into MES_CheckRuleDetail values ('00000000-0000-0000-0006-0000000007041', '00000000-0000-0000-0006-000000000604', 1, '标签正确', '0', null, null, null, null, null, null, null);
insert into MES_CheckRuleDetail values ('00000000-0000-0000-0006-0000000007042', '00000000-0000-0000-0006-000000000604', 2, '毛重', '1', 19, 21, null, 'Manual', 'kg', null, null);
insert into MES_CheckRule values ('00000000-0000-0000-0006-000000000605', 'R006-Special', '专检标准', 'Special', null, null);
insert into MES_CheckRuleDetail values ('00000000-0000-0000-0006-0000000007051', '00000000-0000-0000-0006-000000000605', 1, '外观无划伤', '0', null, null, null, null, null, null, null);
insert into MES_CheckRuleDetail values ('00000000-0000-0000-0006-0000000007052', '00000000-0000-0000-0006-000000000605', 2, '批次号', '2', 3, 8, 'L', null, null, null, null);
insert into MES_CheckRule values ('00000000-0000-0000-0006-000000000606', 'R006-Patrol', '巡检标准', 'Patrol', null, null);
insert into MES_CheckRuleDetail values ('00000000-0000-0000-0006-0000000007061', '00000000-0000-0000-0006-000000000606', 1, '距上次巡检', '1', 2, 9999, null, 'Interface', 'h', 'GetIntervalTime', null);
insert into MES_CheckRuleDetail values ('00000000-0000-0000-0006-0000000007062', '00000000-0000-0000-0006-000000000606', 2, '外观无划伤', '0', null, null, null, null, null, null, null);
insert into MES_CheckRule values ('00000000-0000-0000-0006-000000000607', 'R006-Process', '工序检验标准', 'Process', null, null);
insert into MES_CheckRuleDetail values ('00000000-0000-0000-0006-0000000007071', '00000000-0000-0000-0006-000000000607', 1, '外观无划伤', '0', null, null, null, null, null, null, null);
insert into MES_CheckRuleDetail values ('00000000-0000-0000-0006-0000000007072', '00000000-0000-0000-0006-000000000607', 2, '扭矩', '1', 10, 12, null, 'Manual', 'N·m', null, null);
insert into MES_CheckRule values ('00000000-0000-0000-0006-000000000608', 'R006-Device', '设备点检标准', 'Device', null, null);
insert into MES_CheckRuleDetail values ('00000000-0000-0000-0006-0000000007081', '00000000-0000-0000-0006-000000000608', 1, '油位正常', '0', null, null, null, null, null, null, null);
insert into MES_CheckRuleDetail values ('00000000-0000-0000-0006-0000000007082', '00000000-0000-0000-0006-000000000608', 2, '气压', '1', 0.5, 0.7, null, 'Manual', 'MPa', null, null);

-- Check orders: 901 to 903 a family (903 the newest), two products each; the older 101 to 121 fill a list's first page.
-- Columns: ID, Number, CheckType, CheckStatus, CheckResult, CheckMethod, CheckQty, SiteCode, PartCode, ScatterOrderID, SupplierCode, Lot,
-- Remark, BeginDate, EndDate, IsDelete, CreateUser, CreateDate, UpdateUser, UpdateDate.
insert into QCS_CheckOrder values ('00000000-0000-0000-0006-000000000811', 'PS006-901', 'CompletePS', 'NotCheck', null, null, 2, 'S01', 'P006-01', '00000000-0000-0000-0006-000000000301', null, 'L261201', null, null, null, 0, 'admin', '2026-12-11 10:00:00', null, null);
insert into QCS_CheckOrder values ('00000000-0000-0000-0006-000000000812', 'PS006-902', 'CompletePS', 'NotCheck', null, null, 2, 'S01', 'P006-01', '00000000-0000-0000-0006-000000000301', null, 'L261202', null, null, null, 0, 'admin', '2026-12-12 10:00:00', null, null);
insert into QCS_CheckOrder values ('00000000-0000-0000-0006-000000000813', 'PS006-903', 'CompletePS', 'NotCheck', null, null, 2, 'S01', 'P006-01', '00000000-0000-0000-0006-000000000301', null, 'L261203', null, null, null, 0, 'admin', '2026-12-13 10:00:00', null, null);
insert into QCS_CheckOrder values ('00000000-0000-0000-0006-000000000821', 'QC006-901', 'QCS', 'NotCheck', null, null, 2, 'S01', 'P006-02', null, null, 'L261201', null, null, null, 0, 'admin', '2026-12-11 10:00:00', null, null);
insert into QCS_CheckOrder values ('00000000-0000-0000-0006-000000000822', 'QC006-902', 'QCS', 'NotCheck', null, null, 2, 'S01', 'P006-02', null, null, 'L261202', null, null, null, 0, 'admin', '2026-12-12 10:00:00', null, null);
insert into QCS_CheckOrder values ('00000000-0000-0000-0006-000000000823', 'QC006-903', 'QCS', 'NotCheck', null, null, 2, 'S01', 'P006-02', null, null, 'L261203', null, null, null, 0, 'admin', '2026-12-13 10:00:00', null, null);
insert into QCS_CheckOrder values ('00000000-0000-0000-0006-000000000831', 'RK006-901', 'RK', 'NotCheck', null, null, 2, 'S01', 'P006-01', '00000000-0000-0000-0006-000000000301', null, 'L261201', null, null, null, 0, 'admin', '2026-12-11 10:00:00', null, null);
insert into QCS_CheckOrder values ('00000000-0000-0000-0006-000000000832', 'RK006-902', 'RK', 'NotCheck', null, null, 2, 'S01', 'P006-01', '00000000-0000-0000-0006-000000000301', null, 'L261202', null, null, null, 0, 'admin', '2026-12-12 10:00:00', null, null);
insert into QCS_CheckOrder values ('00000000-0000-0000-0006-000000000833', 'RK006-903', 'RK', 'NotCheck', null, null, 2, 'S01', 'P006-01', '00000000-0000-0000-0006-000000000301', null, 'L261203', null, null, null, 0, 'admin', '2026-12-13 10:00:00', null, null);
insert into QCS_CheckOrder values ('00000000-0000-0000-0006-000000000841', 'SH006-901', 'Ship', 'NotCheck', null, null, 2, 'S01', 'P006-02', null, null, 'L261201', null, null, null, 0, 'admin', '2026-12-11 10:00:00', null, null);
insert into QCS_CheckOrder values ('00000000-0000-0000-0006-000000000842', 'SH006-902', 'Ship', 'NotCheck', null, null, 2, 'S01', 'P006-02', null, null, 'L261202', null, null, null, 0, 'admin', '2026-12-12 10:00:00', null, null);
insert into QCS_CheckOrder values ('00000000-0000-0000-0006-000000000843', 'SH006-903', 'Ship', 'NotCheck', null, null, 2, 'S01', 'P006-02', null, null, 'L261203', null, null, null, 0, 'admin', '2026-12-13 10:00:00', null, null);
insert into QCS_CheckOrder values ('00000000-0000-0000-0006-000000000851', 'SP006-901', 'Special', 'NotCheck', null, null, 2, 'S01', 'P006-01', '00000000-0000-0000-0006-000000000301', null, 'L261201', null, null, null, 0, 'admin', '2026-12-11 10:00:00', null, null);
insert into QCS_CheckOrder values ('00000000-0000-0000-0006-000000000852', 'SP006-902', 'Special', 'NotCheck', null, null, 2, 'S01', 'P006-02', '00000000-0000-0000-0006-000000000303', null, 'L261202', null, null, null, 0, 'admin', '2026-12-12 10:00:00', null, null);
insert into QCS_CheckOrder values ('00000000-0000-0000-0006-000000000853', 'SP006-903', 'Special', 'NotCheck', null, null, 2, 'S01', 'P006-01', '00000000-0000-0000-0006-000000000301', null, 'L261203', null, null, null, 0, 'admin', '2026-12-13 10:00:00', null, null);
insert into QCS_CheckOrder values ('00000000-0000-0000-0006-000000000861', 'PT006-901', 'Patrol', 'NotCheck', null, null, 2, 'S01', 'P006-01', '00000000-0000-0000-0006-000000000301', null, 'L261201', null, null, null, 0, 'admin', '2026-12-11 10:00:00', null, null);
insert into QCS_CheckOrder values ('00000000-0000-0000-0006-000000000862', 'PT006-902', 'Patrol', 'NotCheck', null, null, 2, 'S01', 'P006-01', '00000000-0000-0000-0006-000000000301', null, 'L261202', null, null, null, 0, 'admin', '2026-12-12 10:00:00', null, null);
insert into QCS_CheckOrder values ('00000000-0000-0000-0006-000000000863', 'PT006-903', 'Patrol', 'NotCheck', null, null, 2, 'S01', 'P006-01', '00000000-0000-0000-0006-000000000301', null, 'L261203', null, null, null, 0, 'admin', '2026-12-13 10:00:00', null, null);
insert into QCS_CheckOrder (ID, Number, CheckType, CheckQty, SiteCode, PartCode, CreateUser, CreateDate)
    with recursive n(i) as (select 1 union all select i + 1 from n where i < 21)
    select '00000000-0000-0000-0006-00000000' || t.k || (100 + i), t.pre || '006-' || (100 + i), t.ct, 2, 'S01', 'P006-01', 'admin',
        '2026-11-' || substr('0' || i, -2) || ' 10:00:00'
    from n, (select 'CompletePS' as ct, 'PS' as pre, '81' as k union all select 'QCS', 'QC', '82' union all select 'RK', 'RK', '83'
        union all select 'Ship', 'SH', '84' union all select 'Special', 'SP', '85' union all select 'Patrol', 'PT', '86') t;
-- The patrol orders' tickets; on PT006-901, product P006-0009's check began a day ago, neither item done.
insert into MES_PatrolOrderDetail values ('00000000-0000-0000-0006-000000000961', '00000000-0000-0000-0006-000000000861', '00000000-0000-0000-0006-000000000301');
insert into MES_PatrolOrderDetail values ('00000000-0000-0000-0006-000000000962', '00000000-0000-0000-0006-000000000862', '00000000-0000-0000-0006-000000000303');
insert into MES_PatrolOrderDetail values ('00000000-0000-0000-0006-000000000963', '00000000-0000-0000-0006-000000000863', '00000000-0000-0000-0006-000000000301');
insert into MES_PatrolOrderDetailPID values ('00000000-0000-0000-0006-000000001001', '00000000-0000-0000-0006-000000000861', 'P006-0009',
    '00000000-0000-0000-0006-000000000301', '00000000-0000-0000-0006-000000000606', 'Checking', null, datetime('now', 'localtime', '-1 day'), null, 'admin', datetime('now', 'localtime', '-1 day'));
