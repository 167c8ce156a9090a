-- 004 LabelPrint: the menu screens, their settings, messages, and the data of site S01 to try them on: parts P004-01..03 (locations
-- L004-A1, PDPY-004, VMI-PDPY-004; suppliers V004-01 (consignment, type 40) and V004-02; customers C004-01, C004-02), orders of each screen's type
-- (ASN004-001/002, OD004-001, PO004-001, QJ004-001 (21 lines), TL004-001, PK004-001, ASNS004-001 for SO004-001, ASNS004-002 for
-- C004-02's SO004-002, WO004-001/002), a line's label to reprint, a packed box B004-0002 (trace labels PID004-0101/0102)
-- and empty box labels B004-0001, B004-0003 for offline packing.

-- Menu screens (tile LabelPrint, plug-in JALRANO.LabelPrint); the custom label screens number their labels by the LabelNo rule.
with m(k, f, n, o) as (values ('401', 'Custom', '自定义标签打印', 'FrmCustomLabelPrint'), ('402', 'CustomPD', '寄售标签打印', 'FrmCustomLabelPrint_PD'),
    ('403', 'OrderMaster', '到货标签打印', 'FrmOrderLabelMaster'), ('404', 'OrderMasterYD', '到货标签打印(YD)', 'FrmOrderLabelMasterYD'),
    ('405', 'OrderOD', '订单标签打印', 'FrmOrderLabelODMaster'), ('406', 'OrderPO', '采购标签打印', 'FrmOrderLabelPOList'),
    ('407', 'OrderPOYD', '采购标签打印(YD)', 'FrmOrderLabelPOYDList'), ('408', 'OrderQJ', '器具标签打印', 'FrmOrderLabelQJList'),
    ('409', 'OrderTL', '物料退回标签打印', 'FrmOrderLabelMasterTL'), ('410', 'PrintPK', '拣货单发送', 'FrmOrderPrintPK'),
    ('411', 'PrintSO', '发货单发送', 'FrmOrderPrintSO'), ('412', 'PrintWO', '工单发送', 'FrmOrderPrintWO'),
    ('413', 'SendAGV', 'AGV发送', 'FrmSendAGVHeader'), ('414', 'SendWCS', 'WCS发送', 'FrmSendWCSHeader'),
    ('415', 'PackExtract', '拆包', 'FrmPackExtract'), ('416', 'PackExtractQry', '拆包记录', 'FrmPackExtractListQry'),
    ('417', 'PackQry', '包装记录', 'FrmPackListQry'), ('418', 'PackIn', '在线包装', 'FrmPackPrintIn'), ('419', 'PackOff', '离线包装', 'FrmPackPrintOff'))
insert into SYS_Menu (ID, Func_ID, Menu_Name, Menu_Code, Object_Item, Upper_ID, Object_ID, CodeRules_ID, Images_Code, IsDialog, Sort, Plugin_ID)
select 'e0000000-0000-0000-0001-000000000' || k, 'LabelPrint_' || f, n, 'LabelPrint.' || f, o, 'e0000000-0000-0000-0000-000000000004',
    'f0000000-0000-0000-0001-000000000' || k, case when k in ('401', '402') then '90000000-0000-0000-0000-000000000001' end, 'labelprint', 0, k,
    'b0000000-0000-0000-0000-000000000004'
from m;

-- Settings: the label screens' movement type (MoveCode), label format and report; each order screen's order type (Setting).
insert into SYS_FuncD select 'LabelPrint_' || f, t, v, null
from (select column1 as f from (values ('Custom'), ('CustomPD'), ('OrderMaster'), ('OrderMasterYD'), ('OrderOD'), ('OrderPO'), ('OrderPOYD'),
        ('OrderQJ'), ('OrderTL'), ('PackIn'))),
    (select column1 as t, column2 as v from (values ('MoveCode', 'LP004'), ('FormatCode', 'F004'), ('ReportID', 'R004')));
insert into SYS_FuncD values ('LabelPrint_OrderMaster', 'Setting', 'ASN', '到货计划');
insert into SYS_FuncD values ('LabelPrint_OrderMasterYD', 'Setting', 'ASN', '到货计划');
insert into SYS_FuncD values ('LabelPrint_OrderOD', 'Setting', 'OD', '订单');
insert into SYS_FuncD values ('LabelPrint_OrderPO', 'Setting', 'PO', '采购订单');
insert into SYS_FuncD values ('LabelPrint_OrderPOYD', 'Setting', 'PO', '采购订单');
insert into SYS_FuncD values ('LabelPrint_OrderQJ', 'Setting', 'QJ', '器具');
insert into SYS_FuncD values ('LabelPrint_OrderTL', 'Setting', 'TL,TR', '退料单的移动类型');
insert into SYS_FuncD values ('LabelPrint_PrintPK', 'Setting', 'PK+', '拣货单');
insert into SYS_FuncD values ('LabelPrint_PrintSO', 'Setting', 'ASNS+|and SO.Customer_Code=''C004-01''', '发货通知|客户');
insert into SYS_FuncD values ('LabelPrint_PrintWO', 'Setting', 'WO', '工单');
insert into SYS_FuncD values ('LabelPrint_SendAGV', 'ReqType', 'PK+', '拣货单');
insert into SYS_FuncD values ('LabelPrint_SendAGV', 'Setting', 'ISS', 'AGV任务类型');
insert into SYS_FuncD values ('LabelPrint_SendWCS', 'ReqType', 'ASNS+', '发货通知');
insert into SYS_FuncD values ('LabelPrint_SendWCS', 'Setting', 'OUT', 'WCS任务类型');
insert into SYS_FuncD values ('LabelPrint_PackIn', 'Setting', 'R004-P,PAL004', '栈板报表,栈板编码');
insert into SYS_FuncD values ('LabelPrint_PackOff', 'MoveCode', 'PK004', '离线包装');

insert or ignore into SYS_Message values ('NotNull', 'zh_Hans', '不能为空');
insert or ignore into SYS_Message values ('MoveCode', 'zh_Hans', '移动类型');
insert or ignore into SYS_Message values ('Detail', 'zh_Hans', '明细');
insert or ignore into SYS_Message values ('NotContext', 'zh_Hans', '暂时没有数据');
insert or ignore into SYS_Message values ('NotPart', 'zh_Hans', '物料不存在');
insert or ignore into SYS_Message values ('NotLoc', 'zh_Hans', '储位不存在');
insert or ignore into SYS_Message values ('NotSupplier', 'zh_Hans', '供应商不存在');
insert or ignore into SYS_Message values ('NotQty', 'zh_Hans', '数量必须大于0');
insert or ignore into SYS_Message values ('IsVMISupplierNotNull', 'zh_Hans', '寄售储位必须选择供应商');
insert or ignore into SYS_Message values ('LabelCreated', 'zh_Hans', '标签已生成');
insert or ignore into SYS_Message values ('NotOrderLine', 'zh_Hans', '单据行不存在或已关闭');
insert or ignore into SYS_Message values ('OverPrintQty', 'zh_Hans', '打印数量超过未打印数量');
insert or ignore into SYS_Message values ('PIDAdded', 'zh_Hans', '追溯码已装箱');
insert or ignore into SYS_Message values ('PIDInBox', 'zh_Hans', '追溯码已在箱中');
insert or ignore into SYS_Message values ('OverPackQty', 'zh_Hans', '工单已全部装箱');
insert or ignore into SYS_Message values ('NotBoxLabel', 'zh_Hans', '外箱标签不存在');
insert or ignore into SYS_Message values ('BoxPacked', 'zh_Hans', '外箱已包装完成');
insert or ignore into SYS_Message values ('BoxFull', 'zh_Hans', '外箱已装满');
insert or ignore into SYS_Message values ('LabelScanned', 'zh_Hans', '外箱标签已扫描');
insert or ignore into SYS_Message values ('PackExtracted', 'zh_Hans', '拆包成功');
insert or ignore into SYS_Message values ('NotPackPID', 'zh_Hans', '追溯码未包装');

insert or ignore into LabelStatus (ID, Code, Name, IsStocked) values ('00000000-0004-0000-0000-000000000000', '0', '新建', 0);
insert or ignore into LabelStatus (ID, Code, Name, IsStocked) values ('00000000-0004-0000-0000-000000000010', '10', '在库', 1);
insert or ignore into LabelStatus (ID, Code, Name, IsStocked) values ('00000000-0004-0000-0000-000000000099', '99', '作废', 0);
insert or ignore into OrderType values ('ASN', '到货计划'), ('OD', '订单'), ('PO', '采购订单'), ('QJ', '器具'), ('TL', '退料单'),
    ('PK+', '拣货单'), ('SO', '销售订单'), ('ASNS+', '发货通知'), ('WO', '工单');

-- The label format F004 (Code rows: label text of code and quantity; Report rows: the report R004, its command type, its data)
-- and its report R004 (server printers; on a Bluetooth printer the report's text).
insert into FormatHeader (ID, Code, Name, PrintType, PrintQty, IsDefault) values ('00000000-0004-0000-0007-000000000001', 'F004', '004 标签', 'Code', 1, 0);
insert into FormatDetail (FormatHeader_ID, Line, Type, Content, ShowFormat, PrintType) values ('00000000-0004-0000-0007-000000000001', 1, 1, '标签:', null, 'Code'), ('00000000-0004-0000-0007-000000000001', 1, 2, 'Code', null, 'Code'),
    ('00000000-0004-0000-0007-000000000001', 2, 1, '数量:', null, 'Code'), ('00000000-0004-0000-0007-000000000001', 2, 2, 'Qty', null, 'Code'),
    ('00000000-0004-0000-0007-000000000001', 1, 1, 'R004', null, 'Report'), ('00000000-0004-0000-0007-000000000001', 2, 1, '@Type ZPL', null, 'Report'),
    ('00000000-0004-0000-0007-000000000001', 3, 1, '@Data', null, 'Report');
insert into SYS_Report values ('R004', 'R004', '物料标签');

insert into WH (ID, Code, Name, Site_ID) values ('00000000-0004-0000-0000-000000000001', 'W004-01', '成品仓', '50000000-0000-0000-0000-000000000001');
insert into Loc (ID, Code, Name, Site_ID, WH_ID, InventoryStatus_ID) values ('00000000-0004-0000-0001-000000000001', 'L004-A1', '货架A1', '50000000-0000-0000-0000-000000000001', '00000000-0004-0000-0000-000000000001', null),
    ('00000000-0004-0000-0001-000000000002', 'PDPY-004', '配送区', '50000000-0000-0000-0000-000000000001', '00000000-0004-0000-0000-000000000001', null),
    ('00000000-0004-0000-0001-000000000003', 'VMI-PDPY-004', '寄售配送区', '50000000-0000-0000-0000-000000000001', '00000000-0004-0000-0000-000000000001', null);
insert into Part (ID, Code, Name, Spec, UM, PartCate_Code, PartCate_Name, SNP, IsEnable) values ('00000000-0004-0000-0002-000000000001', 'P004-01', '齿轮', 'M3', 'PCS', 'C004', '机加件', 100, 1),
    ('00000000-0004-0000-0002-000000000002', 'P004-02', '轴承', '6204', 'PCS', 'C004', '机加件', 20, 1),
    ('00000000-0004-0000-0002-000000000003', 'P004-03', '螺栓', 'M8', 'PCS', 'C005', '标准件', 50, 1);
insert into PartSite (Part_ID, Site_ID, SNP, SLoc, IsEnable) select ID, '50000000-0000-0000-0000-000000000001', SNP, 'L004-A1', 1 from Part where Code like 'P004-%';
insert into Partner (ID, Code, Name, PartnerType, SupplierType_Code) values ('00000000-0004-0000-0003-000000000001', 'V004-01', '华东寄售供应商', 'Supplier', '40'),
    ('00000000-0004-0000-0003-000000000002', 'V004-02', '华北供应商', 'Supplier', '10'),
    ('00000000-0004-0000-0003-000000000003', 'C004-01', '上海客户', 'Customer', null), ('00000000-0004-0000-0003-000000000004', 'C004-02', '北京客户', 'Customer', null);

-- Orders: ID 00000000-0004-0000-0005-<n>, lines 00000000-0004-0000-0006-<n><line>.
with o(k, n, t, p, l, loc, pl, ship, d) as (values ('01', 'ASN004-001', 'ASN', 'V004-02', null, null, null, null, 5), ('02', 'ASN004-002', 'ASN', 'V004-02', null, null, null, null, 6),
    ('03', 'OD004-001', 'OD', null, null, null, null, null, 5), ('04', 'PO004-001', 'PO', 'V004-02', null, null, null, null, 5),
    ('05', 'QJ004-001', 'QJ', null, null, null, null, null, 5), ('06', 'TL004-001', 'TL', null, null, null, null, null, 4),
    ('07', 'WO004-001', 'WO', null, null, null, 'PL004', null, 3), ('08', 'WO004-002', 'WO', null, null, null, 'PL004', null, 4),
    ('09', 'PK004-001', 'PK+', null, '07', 'L004-A1', null, null, 3), ('10', 'SO004-001', 'SO', 'C004-01', null, null, null, null, 7),
    ('11', 'ASNS004-001', 'ASNS+', 'C004-01', '10', null, null, '上海', 7), ('12', 'SO004-002', 'SO', 'C004-02', null, null, null, null, 7),
    ('13', 'ASNS004-002', 'ASNS+', 'C004-02', '12', null, null, '北京', 7))
insert into OrderHeader (ID, Number, OrderType_Code, Site_ID, Partner_ID, LinkOrder_ID, Loc_Code, ProductionLine_Code, ProductionLine_Name, ShipTo,
    Status, OrderDate, ReqDate, DueDate, CreateUser, CreateDate, UpdateUser, UpdateTime)
select '00000000-0004-0000-0005-0000000000' || k, n, t, '50000000-0000-0000-0000-000000000001', (select ID from Partner where Code = p),
    case when l is not null then '00000000-0004-0000-0005-0000000000' || l end, loc, pl, case when pl is not null then '一号线' end, ship, 'Open',
    '2026-12-01 08:00:00', '2026-12-0' || d || ' 08:00:00', '2026-12-0' || d || ' 17:00:00', 'admin', '2026-12-01 08:00:00', 'admin', '2026-12-01 08:00:00'
from o;
with d(h, ln, p, q, r, lot) as (values ('01', 1, 'P004-01', 250, null, null), ('01', 2, 'P004-02', 40, null, null), ('02', 1, 'P004-03', 100, null, null),
    ('03', 1, 'P004-01', 120, null, null), ('04', 1, 'P004-02', 60, 'REF-PO004', 'LOT-PO004'), ('05', 1, 'P004-03', 10, null, null),
    ('06', 1, 'P004-01', 30, null, null), ('07', 1, 'P004-01', 10, null, null), ('08', 1, 'P004-02', 6, null, null),
    ('09', 1, 'P004-02', 20, null, null), ('09', 2, 'P004-03', 5, null, null), ('11', 1, 'P004-01', 50, null, null))
insert into OrderDetail (ID, OrderHeader_ID, Line, Seq, Part_ID, Qty, UM, Ref, Lot)
select '00000000-0004-0000-0006-000000000' || h || ln, '00000000-0004-0000-0005-0000000000' || h, ln, ln * 10, (select ID from Part where Code = p), q, 'PCS', r, lot
from d;

-- QJ004-001 has 21 lines: a page of 20 and one more.
with recursive n(i) as (select 2 union all select i + 1 from n where i < 21)
insert into OrderDetail (ID, OrderHeader_ID, Line, Seq, Part_ID, Qty, UM) select '00000000-0004-0000-0006-0000000005' || substr('0' || i, -2),
    '00000000-0004-0000-0005-000000000005', i, i * 10, '00000000-0004-0000-0002-000000000003', 10, 'PCS' from n;

-- Labels already printed: ASN004-001 line 2 (20 of 40) and TL004-001 (10 of 30); the box labels B004-0001 and B004-0003 (empty, 3 pieces) and
-- B004-0002 (packed online for WO004-001: PID004-0101, PID004-0102), and one trace label taken out of it before (PID004-0109).
with l(k, c, n, p, q) as (values ('1', 'ASN004-001-2-001', 'ASN004-001', 'P004-02', 20), ('2', 'TL004-001-1-001', 'TL004-001', 'P004-01', 10),
    ('3', 'B004-0001', 'PK004', 'P004-02', 3), ('4', 'B004-0002', 'WO004-001', 'P004-01', 2), ('5', 'B004-0003', 'PK004', 'P004-02', 3))
insert into Label (ID, Code, Number, FuncType, Site_ID, Part_ID, Loc_ID, Qty, SNP, Lot, LabelStatus_ID, CreateUser, CreateDate)
select '00000000-0004-0000-0008-00000000000' || k, c, n, 'LP004', '50000000-0000-0000-0000-000000000001', (select ID from Part where Code = p),
    '00000000-0004-0000-0001-000000000001', q, q, '20261201', '00000000-0004-0000-0000-000000000000', 'admin', '2026-12-01 09:00:00'
from l;
insert into OrderLabel (ID, OrderDetail_ID, Label_ID, UpdateTime) values ('00000000-0004-0000-0009-000000000001', '00000000-0004-0000-0006-000000000012', '00000000-0004-0000-0008-000000000001', '2026-12-01 09:00:00'),
    ('00000000-0004-0000-0009-000000000002', '00000000-0004-0000-0006-000000000061', '00000000-0004-0000-0008-000000000002', '2026-12-01 09:00:00'),
    ('00000000-0004-0000-0009-000000000004', '00000000-0004-0000-0006-000000000071', '00000000-0004-0000-0008-000000000004', '2026-12-01 09:00:00');
insert into PIDLabel (ID, PID, OrderDetail_ID, Label_ID, Status, Type, CreateUser, CreateDate, UpdateUser, UpdateTime) values ('00000000-0004-0000-000a-000000000101', 'PID004-0101', '00000000-0004-0000-0006-000000000071', '00000000-0004-0000-0008-000000000004',
        'Close', 'On-Line', 'admin', '2026-12-01 09:00:00', 'admin', '2026-12-01 09:00:00'),
    ('00000000-0004-0000-000a-000000000102', 'PID004-0102', '00000000-0004-0000-0006-000000000071', '00000000-0004-0000-0008-000000000004',
        'Close', 'On-Line', 'admin', '2026-12-01 09:00:00', 'admin', '2026-12-01 09:00:00');
insert into OrderPID (ID, OrderDetail_ID, PID_ID) select 'o' || substr(ID, 2), OrderDetail_ID, ID from PIDLabel where PID like 'PID004-%';
insert into PIDExtract values ('00000000-0004-0000-000b-000000000109', 'PID004-0109', '00000000-0004-0000-0008-000000000004',
    '00000000-0004-0000-0006-000000000071', 'On-Line', 'admin', '2026-12-01 10:00:00');
