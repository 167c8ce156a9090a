-- 012 WMS: the screens of the 仓库管理 tile, their settings, numbering, print formats, texts and list boxes, and the master and
-- transaction data to try them with (parts P012-*, warehouses W012-*, locations L012-*, labels LB012-*, pallets TP012-*, ...).

-- Screens. Columns: ID, Func_ID, Menu_Name, Menu_Code, Menu_Remark, Object_Item, Upper_ID, Object_ID, CodeRules_ID, Images_ID, Images_Code,
-- IsDialog, Sort, EditPlugin_ID, Object_EditItem, Plugin_ID.
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000001201', 'WMS_InPallet', '托盘入托', 'WMS.InPallet', null, 'FrmInPallet', 'e0000000-0000-0000-0000-000000000012', 'f0000000-0000-0000-0001-000000001201', '90000000-0000-0000-0012-000000000001', null, 'wms', 0, 1201, null, null, 'b0000000-0000-0000-0000-000000000012');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000001202', 'WMS_OutPallet', '托盘出托', 'WMS.OutPallet', null, 'FrmOutPallet', 'e0000000-0000-0000-0000-000000000012', 'f0000000-0000-0000-0001-000000001202', '90000000-0000-0000-0012-000000000001', null, 'wms', 0, 1202, null, null, 'b0000000-0000-0000-0000-000000000012');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000001203', 'WMS_TrQ', '标签移库', 'WMS.TrQ', null, 'FrmTrQ', 'e0000000-0000-0000-0000-000000000012', 'f0000000-0000-0000-0001-000000001203', '90000000-0000-0000-0012-000000000001', null, 'wms', 0, 1203, null, null, 'b0000000-0000-0000-0000-000000000012');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000001204', 'WMS_Split', '拆箱', 'WMS.Split', null, 'FrmSplitMerge', 'e0000000-0000-0000-0000-000000000012', 'f0000000-0000-0000-0001-000000001204', '90000000-0000-0000-0012-000000000001', null, 'wms', 0, 1204, null, null, 'b0000000-0000-0000-0000-000000000012');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000001205', 'WMS_Merge', '合箱', 'WMS.Merge', null, 'FrmSplitMerge', 'e0000000-0000-0000-0000-000000000012', 'f0000000-0000-0000-0001-000000001205', '90000000-0000-0000-0012-000000000001', null, 'wms', 0, 1205, null, null, 'b0000000-0000-0000-0000-000000000012');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000001206', 'WMS_Label', '标签查询', 'WMS.Label', null, 'FrmLabel', 'e0000000-0000-0000-0000-000000000012', 'f0000000-0000-0000-0001-000000001206', null, null, 'wms', 0, 1206, null, null, 'b0000000-0000-0000-0000-000000000012');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000001207', 'WMS_LabelHist', '移库历史', 'WMS.LabelHist', null, 'FrmLabelHist', 'e0000000-0000-0000-0000-000000000012', 'f0000000-0000-0000-0001-000000001207', null, null, 'wms', 0, 1207, null, null, 'b0000000-0000-0000-0000-000000000012');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000001208', 'WMS_LabelLocation', '储位标签', 'WMS.LabelLocation', null, 'FrmLabelLocation', 'e0000000-0000-0000-0000-000000000012', 'f0000000-0000-0000-0001-000000001208', null, null, 'wms', 0, 1208, null, null, 'b0000000-0000-0000-0000-000000000012');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000001209', 'WMS_LabelPart', '物料标签', 'WMS.LabelPart', null, 'FrmLabelPart', 'e0000000-0000-0000-0000-000000000012', 'f0000000-0000-0000-0001-000000001209', null, null, 'wms', 0, 1209, null, null, 'b0000000-0000-0000-0000-000000000012');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000001210', 'WMS_LabelWarehouse', '仓库标签', 'WMS.LabelWarehouse', null, 'FrmLabelWarehouse', 'e0000000-0000-0000-0000-000000000012', 'f0000000-0000-0000-0001-000000001210', null, null, 'wms', 0, 1210, null, null, 'b0000000-0000-0000-0000-000000000012');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000001211', 'WMS_Inspect', '质检单', 'WMS.Inspect', null, 'FrmInspectMaster', 'e0000000-0000-0000-0000-000000000012', 'f0000000-0000-0000-0001-000000001211', null, null, 'wms', 0, 1211, null, null, 'b0000000-0000-0000-0000-000000000012');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000001212', 'WMS_EOLabel', '执行单标签', 'WMS.EOLabel', null, 'FrmLabelExecutiveOrderList', 'e0000000-0000-0000-0000-000000000012', 'f0000000-0000-0000-0001-000000001212', null, null, 'wms', 0, 1212, null, null, 'b0000000-0000-0000-0000-000000000012');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000001213', 'WMS_ProduceLabel', '到货计划标签', 'WMS.ProduceLabel', null, 'FrmLabelProduceList', 'e0000000-0000-0000-0000-000000000012', 'f0000000-0000-0000-0001-000000001213', null, null, 'wms', 0, 1213, null, null, 'b0000000-0000-0000-0000-000000000012');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000001214', 'WMS_LocationPrint', '储位标签打印', 'WMS.LocationPrint', null, 'FrmLocationPrintList', 'e0000000-0000-0000-0000-000000000012', 'f0000000-0000-0000-0001-000000001214', null, null, 'wms', 0, 1214, null, null, 'b0000000-0000-0000-0000-000000000012');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000001215', 'WMS_ToolingPrint', '工装标签打印', 'WMS.ToolingPrint', null, 'FrmToolingList', 'e0000000-0000-0000-0000-000000000012', 'f0000000-0000-0000-0001-000000001215', null, null, 'wms', 0, 1215, null, null, 'b0000000-0000-0000-0000-000000000012');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000001216', 'WMS_Pack', '产品装箱', 'WMS.Pack', null, 'FrmPack', 'e0000000-0000-0000-0000-000000000012', 'f0000000-0000-0000-0001-000000001216', null, null, 'wms', 0, 1216, null, null, 'b0000000-0000-0000-0000-000000000012');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000001217', 'WMS_PackExtract', '装箱提取', 'WMS.PackExtract', null, 'FrmPackExtract', 'e0000000-0000-0000-0000-000000000012', 'f0000000-0000-0000-0001-000000001217', null, null, 'wms', 0, 1217, null, null, 'b0000000-0000-0000-0000-000000000012');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000001218', 'WMS_PackExtractQry', '提取查询', 'WMS.PackExtractQry', null, 'FrmPackExtractListQry', 'e0000000-0000-0000-0000-000000000012', 'f0000000-0000-0000-0001-000000001218', null, null, 'wms', 0, 1218, null, null, 'b0000000-0000-0000-0000-000000000012');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000001219', 'WMS_PackQry', '装箱查询', 'WMS.PackQry', null, 'FrmPackListQry', 'e0000000-0000-0000-0000-000000000012', 'f0000000-0000-0000-0001-000000001219', null, null, 'wms', 0, 1219, null, null, 'b0000000-0000-0000-0000-000000000012');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000001220', 'WMS_PackPrint', '装箱打印', 'WMS.PackPrint', null, 'FrmPackPrint', 'e0000000-0000-0000-0000-000000000012', 'f0000000-0000-0000-0001-000000001220', null, null, 'wms', 0, 1220, null, null, 'b0000000-0000-0000-0000-000000000012');

-- The documents of the scanning screens are numbered TR<yyMMdd><0001>.
insert into SYS_CodeRules (ID, Code, Name, Prefix, DateFormat, SerialLength) values ('90000000-0000-0000-0012-000000000001', 'WMS_TranNumber', '标签交易单号', 'TR', 'yyMMdd', 4);

-- Settings per screen (Utility.GetFrmAllFuncD): the move type of its documents (MoveCode) and what the screen does.
insert into SYS_FuncD values ('WMS_InPallet', 'MoveCode', 'INP', '托盘入托');
insert into SYS_FuncD values ('WMS_InPallet', 'IsEditQty', '1', '可改数量');
insert into SYS_FuncD values ('WMS_OutPallet', 'MoveCode', 'OUTP', '托盘出托');
insert into SYS_FuncD values ('WMS_TrQ', 'MoveCode', 'TRQ', '标签移库');
insert into SYS_FuncD values ('WMS_TrQ', 'EnableLocation', '1', '选择目的储位');
insert into SYS_FuncD values ('WMS_TrQ', 'IsEditQty', '1', '可改数量');
insert into SYS_FuncD values ('WMS_TrQ', 'PKMInvMove', 'PKM', '配货的库存移动类型');
insert into SYS_FuncD values ('WMS_Split', 'MoveCode', 'SPL', '拆箱');
insert into SYS_FuncD values ('WMS_Split', 'Setting', 'S', 'S 拆箱 / C 合箱');
insert into SYS_FuncD values ('WMS_Merge', 'MoveCode', 'MRG', '合箱');
insert into SYS_FuncD values ('WMS_Merge', 'Setting', 'C', 'S 拆箱 / C 合箱');
insert into SYS_FuncD values ('WMS_LabelHist', 'MoveCode', 'TRQ', '标签移库的历史');
insert into SYS_FuncD values ('WMS_EOLabel', 'MoveCode', 'EO', '执行单');
insert into SYS_FuncD values ('WMS_ProduceLabel', 'MoveCode', 'DH', '到货计划');
insert into SYS_FuncD values ('WMS_LocationPrint', 'MoveCode', 'LOC', '储位标签');
insert into SYS_FuncD values ('WMS_LocationPrint', 'FormatCode', 'F012-LOC', '储位标签格式');
insert into SYS_FuncD values ('WMS_LocationPrint', 'ReportID', 'R012-LOC', '储位标签报表');
insert into SYS_FuncD values ('WMS_ToolingPrint', 'MoveCode', 'TOOL', '工装标签');
insert into SYS_FuncD values ('WMS_ToolingPrint', 'FormatCode', 'F012-TOOL', '工装标签格式');
insert into SYS_FuncD values ('WMS_ToolingPrint', 'ReportID', 'R012-TOOL', '工装标签报表');
insert into SYS_FuncD values ('WMS_Pack', 'MoveCode', 'PK', '产品装箱');
insert into SYS_FuncD values ('WMS_Pack', 'Setting', 'R012-PLT,TP012', '托盘报表,托盘');
insert into SYS_FuncD values ('WMS_Pack', 'PrintType', 'Code', null);
insert into SYS_FuncD values ('WMS_Pack', 'FormatCode', 'F012-BOX', null);
insert into SYS_FuncD values ('WMS_Pack', 'ReportID', 'R012-BOX', null);
insert into SYS_FuncD values ('WMS_PackPrint', 'MoveCode', 'PKP', '装箱打印');
insert into SYS_FuncD values ('WMS_PackPrint', 'Setting', 'R012-PLT,TP012', '托盘报表,托盘');
insert into SYS_FuncD values ('WMS_PackPrint', 'PrintType', 'Code', null);
insert into SYS_FuncD values ('WMS_PackPrint', 'FormatCode', 'F012-BOX', null);
insert into SYS_FuncD values ('WMS_PackPrint', 'ReportID', 'R012-BOX', null);
insert into SYS_FuncD values ('WMS_PackPrint', 'PKMInvMove', 'PKM', null);
insert into SYS_FuncD values ('WMS_PackExtract', 'MoveCode', 'PKX', '装箱提取');
insert into SYS_FuncD values ('WMS_PackExtract', 'ReportID', 'R012-BOX', null);
insert into SYS_FuncD values ('WMS_PackExtractQry', 'MoveCode', 'PKX', null);
insert into SYS_FuncD values ('WMS_PackExtractQry', 'ReportID', 'R012-BOX', null);
insert into SYS_FuncD values ('WMS_PackQry', 'MoveCode', 'PK', null);
insert into SYS_FuncD values ('WMS_PackQry', 'ReportID', 'R012-BOX', null);
insert or ignore into SYS_Setting values ('Default.SiteCode', 'S01');

-- Printing: which format and printer each screen's labels take (SP_MDC_GetPrintOption), the formats, the reports, a printer.
insert into MDC_PrintOption values ('WMS_EOLabel', '报工可打印数量少于', 'S01', null, 'F012-LBL', 'BT012', 'PrintDirectly', 1, 'Code', null);
insert into MDC_PrintOption values ('WMS_ProduceLabel', 'A1', 'S01', null, 'F012-LBL', 'BT012', 'PrintDirectly', 1, 'Code', null);
insert into MDC_PrintOption values ('WMS_Split', 'Package', 'S01', null, 'F012-LBL', 'BT012', 'PrintDirectly', 1, 'Code', null);
insert into MDC_PrintOption values ('WMS_Merge', 'Package', 'S01', null, 'F012-LBL', 'BT012', 'PrintDirectly', 1, 'Code', null);
insert into MDC_PrintOption values ('WMS_PackPrint', 'Empty', 'S01', null, 'F012-BOX', 'BT012', 'PrintDirectly', 1, 'Code', null);
insert into WMS_FormatDetail values ('F012-LBL', 1, 1, 1, '标签:', null, 'Code');
insert into WMS_FormatDetail values ('F012-LBL', 1, 2, 2, 'LabelID', null, 'Code');
insert into WMS_FormatDetail values ('F012-LBL', 2, 1, 1, '物料:', null, 'Code');
insert into WMS_FormatDetail values ('F012-LBL', 2, 2, 2, 'PartCode', null, 'Code');
insert into WMS_FormatDetail values ('F012-LBL', 3, 1, 1, '数量:', null, 'Code');
insert into WMS_FormatDetail values ('F012-LBL', 3, 2, 2, 'SNP', null, 'Code');
insert into WMS_FormatDetail values ('F012-BOX', 1, 1, 1, '箱号:', null, 'Code');
insert into WMS_FormatDetail values ('F012-BOX', 1, 2, 2, 'LabelID', null, 'Code');
insert into WMS_FormatDetail values ('F012-BOX', 2, 1, 1, '物料:', null, 'Code');
insert into WMS_FormatDetail values ('F012-BOX', 2, 2, 2, 'PartCode', null, 'Code');
insert into WMS_FormatDetail values ('F012-BOX', 3, 1, 1, '装箱数:', null, 'Code');
insert into WMS_FormatDetail values ('F012-BOX', 3, 2, 2, 'SNP', null, 'Code');
insert into WMS_FormatDetail values ('F012-LOC', 1, 1, 1, '', null, 'Report');
insert into WMS_FormatDetail values ('F012-LOC', 2, 1, 1, '@Type TXT', null, 'Report');
insert into WMS_FormatDetail values ('F012-LOC', 3, 1, 1, '@Data', null, 'Report');
insert into WMS_FormatDetail values ('F012-TOOL', 1, 1, 1, '', null, 'Report');
insert into WMS_FormatDetail values ('F012-TOOL', 2, 1, 1, '@Type TXT', null, 'Report');
insert into WMS_FormatDetail values ('F012-TOOL', 3, 1, 1, '@Data', null, 'Report');
insert into SYS_Report values ('R012-LOC', '储位标签', '储位标签');
insert into SYS_Report values ('R012-TOOL', '工装标签', '工装标签');
insert or ignore into SYS_Printer values ('BT012');

-- Texts: the procedures answer a message code; the screens show its text ({0} the document, {1} the label or value).
insert or ignore into SYS_Message values ('Detail', 'zh_Hans', '明细');
insert or ignore into SYS_Message values ('NotContext', 'zh_Hans', '暂时没有数据');
insert or ignore into SYS_Message values ('NotFormat', 'zh_Hans', '未找到打印格式');
insert or ignore into SYS_Message values ('NotFormatDetail', 'zh_Hans', '打印格式没有内容');
insert or ignore into SYS_Message values ('SaveSucess', 'zh_Hans', '保存成功');
insert or ignore into SYS_Message values ('NotLabel', 'zh_Hans', '标签{1}不存在');
insert or ignore into SYS_Message values ('LabelNotStock', 'zh_Hans', '标签{1}不在库');
insert or ignore into SYS_Message values ('LabelInOther', 'zh_Hans', '标签{1}在其他未结单据中');
insert or ignore into SYS_Message values ('LabelScanned', 'zh_Hans', '标签{1}已在单据{0}中');
insert or ignore into SYS_Message values ('LabelOnPallet', 'zh_Hans', '标签{1}已在其他托盘上');
insert or ignore into SYS_Message values ('LabelNotOnPallet', 'zh_Hans', '标签{1}不在托盘上');
insert or ignore into SYS_Message values ('NotInNumber', 'zh_Hans', '标签{1}不在单据{0}中');
insert or ignore into SYS_Message values ('QtyOver', 'zh_Hans', '数量超过标签{1}的数量');
insert or ignore into SYS_Message values ('PartNotMatch', 'zh_Hans', '标签{1}的物料与单据{0}不同');
insert or ignore into SYS_Message values ('LotNotMatch', 'zh_Hans', '标签{1}的批号与单据{0}不同');
insert or ignore into SYS_Message values ('LocNotMatch', 'zh_Hans', '标签{1}的储位与单据{0}不同');
insert or ignore into SYS_Message values ('ScanOK', 'zh_Hans', '标签{1}已扫入单据{0}');
insert or ignore into SYS_Message values ('QtyChanged', 'zh_Hans', '标签{1}的数量已更改');
insert or ignore into SYS_Message values ('LabelDeleted', 'zh_Hans', '标签{1}已从单据{0}删除');
insert or ignore into SYS_Message values ('NumberNotOpen', 'zh_Hans', '单据{0}不是未结单据');
insert or ignore into SYS_Message values ('NumberNoLabel', 'zh_Hans', '单据{0}没有标签');
insert or ignore into SYS_Message values ('QtyNotMatch', 'zh_Hans', '拆分后的数量与标签数量{1}不符');
insert or ignore into SYS_Message values ('Submited', 'zh_Hans', '单据{0}已提交');
insert or ignore into SYS_Message values ('NotOrder', 'zh_Hans', '单据不可打印');
insert or ignore into SYS_Message values ('OverPrintQty', 'zh_Hans', '超过允许打印数量');
insert or ignore into SYS_Message values ('LabelCreated', 'zh_Hans', '标签已生成');
insert or ignore into SYS_Message values ('NotPID', 'zh_Hans', 'PID不存在');
insert or ignore into SYS_Message values ('PIDPacked', 'zh_Hans', 'PID已装箱');
insert or ignore into SYS_Message values ('PIDNotPacked', 'zh_Hans', 'PID未装箱');
insert or ignore into SYS_Message values ('PIDPartNotMatch', 'zh_Hans', 'PID的物料与箱不同');
insert or ignore into SYS_Message values ('BoxClosed', 'zh_Hans', '箱已装满');
insert or ignore into SYS_Message values ('PackBoxOK', 'zh_Hans', '请扫描PID装箱');
insert or ignore into SYS_Message values ('PackOK', 'zh_Hans', 'PID装箱成功');
insert or ignore into SYS_Message values ('BoxFull', 'zh_Hans', '箱已装满');
insert or ignore into SYS_Message values ('NoPID', 'zh_Hans', '箱中没有PID');
insert or ignore into SYS_Message values ('PIDExtracted', 'zh_Hans', 'PID已从箱中提取');
insert or ignore into SYS_Message values ('IsPrint', 'zh_Hans', '装箱数不大于已扫描数，按已扫描的PID装箱并打印箱标签？');

-- List boxes.
insert or ignore into SYS_ListBoxDetail values ('WMS_TranOrderStatus', 'Open', '未结', 'zh_Hans', null, 1);
insert or ignore into SYS_ListBoxDetail values ('WMS_TranOrderStatus', 'Close', '已提交', 'zh_Hans', null, 2);
insert or ignore into SYS_ListBoxDetail values ('WMS_TranOrderStatus', 'Cancel', '已取消', 'zh_Hans', null, 3);
insert or ignore into SYS_ListBoxDetail values ('InspectPass', '0', '待检', 'zh_Hans', null, 1);
insert or ignore into SYS_ListBoxDetail values ('InspectPass', '2', '合格', 'zh_Hans', null, 2);
insert or ignore into SYS_ListBoxDetail values ('InspectPass', '3', '冻结', 'zh_Hans', null, 3);
insert or ignore into SYS_ListBoxDetail values ('MES_ExecutiveOrderStatus', 'Release', '已下达', 'zh_Hans', null, 1);
insert or ignore into SYS_ListBoxDetail values ('MES_ExecutiveOrderStatus', 'Start', '已开工', 'zh_Hans', null, 2);
insert or ignore into SYS_ListBoxDetail values ('MES_ExecutiveOrderStatus', 'Complete', '已完工', 'zh_Hans', null, 3);
insert or ignore into SYS_ListBoxDetail values ('MES_ExecutiveOrderStatus', 'Cancel', '已取消', 'zh_Hans', null, 4);
insert or ignore into SYS_ListBoxDetail values ('WMS_LineStatus', '0', '新建', 'zh_Hans', null, 1);
insert or ignore into SYS_ListBoxDetail values ('WMS_LineStatus', '1', '待审核', 'zh_Hans', null, 2);
insert or ignore into SYS_ListBoxDetail values ('WMS_LineStatus', '2', '已审核', 'zh_Hans', null, 3);
insert or ignore into SYS_ListBoxDetail values ('WMS_LineStatus', '3', '已结案', 'zh_Hans', null, 4);
insert or ignore into SYS_ListBoxDetail values ('WMS_MoveType', 'PK', '产品装箱', 'zh_Hans', null, 1);
insert or ignore into SYS_ListBoxDetail values ('WMS_MoveType', 'PKP', '装箱打印', 'zh_Hans', null, 2);
insert or ignore into SYS_ListBoxDetail values ('WMS_MoveType', 'PKX', '装箱提取', 'zh_Hans', null, 3);
insert or ignore into MDC_InventoryStatus values ('Stock', '在库', 1);
insert or ignore into MDC_InventoryStatus values ('Out', '出库', 0);

-- Master data of site S01: two warehouses with their locations, parts, toolings, pallets; admin and user may use them all.
insert into MDC_Warehouse values ('W012-1', '原料仓', 'S01');
insert into MDC_Warehouse values ('W012-2', '成品仓', 'S01');
insert into MDC_Location values ('10000000-0000-0000-0012-000000000001', 'L012-A1', '原料A1', 'W012-1', 'S01', 0);
insert into MDC_Location values ('10000000-0000-0000-0012-000000000002', 'L012-A2', '原料A2', 'W012-1', 'S01', 0);
insert into MDC_Location values ('10000000-0000-0000-0012-000000000003', 'L012-B1', '成品B1', 'W012-2', 'S01', 0);
insert into MDC_Location values ('10000000-0000-0000-0012-000000000004', 'L012-C1', '拆合区C1', 'W012-2', 'S01', 0);
insert into MDC_WarehouseValid select u.Code, w.WarehouseCode from SYS_Users u, MDC_Warehouse w where u.Code in ('admin', 'user') and w.WarehouseCode like 'W012-%';
insert into MDC_LocationValid select u.Code, l.LocationCode from SYS_Users u, MDC_Location l where u.Code in ('admin', 'user') and l.LocationCode like 'L012-%';
insert into MDC_Part values ('P012-01', '轴承座', 'BS-100', '原材料', '个', 50, 'P012-01.png', 0, 1);
insert into MDC_Part values ('P012-02', '端盖', 'EC-20', '原材料', '个', 20, null, 0, 1);
insert into MDC_Part values ('P012-03', '电控箱', 'EB-4', '成品', '台', 4, null, 0, 1);
insert into MDC_Part values ('P012-04', '冲压模具', 'M-200', '模具', '套', 1, null, 0, 1);
insert into MDC_PartValid select u.Code, 'C01', p.PartCode, 1 from SYS_Users u, MDC_Part p where u.Code in ('admin', 'user') and p.PartCode in ('P012-01', 'P012-02');
insert into MDC_FileList values ('11000000-0000-0000-0012-000000000001', 'P012-01', 'P012-01.png', 'part');
insert into MDC_Tooling values ('12000000-0000-0000-0012-000000000001', 'T012-01', '冲压夹具', 'S01', 0);
insert into MDC_Tooling values ('12000000-0000-0000-0012-000000000002', 'T012-02', '焊接夹具', 'S01', 0);
insert into WMS_Pallet values ('TP012-01', '托盘1', 'S01', 'Open');
insert into WMS_Pallet values ('TP012-02', '托盘2', 'S01', 'Open');
insert into MDC_Mould values ('M012-0001', '上盖冲压模', 'MD-01', 'EB-4', '850kg', 'SKD11', '冲压车间', '连续模', '1x2', '4', '模具一组', '2026-03-01');

-- Labels: LB012-0001..0014 in stock (0007..0009 in L012-C1 to split and merge, the others in W012-1; 0005, 0006 on pallet TP012-02),
-- 0015 out of stock, the mould M012-0001, the boxes BX012-0001 (to pack) and BX012-0009 (packed).
insert into WMS_Label (LabelID, SiteCode, LocationCode, PartCode, SNP, Lot, LabelType, LabelSource, LabelStatus, PalletCode, CreateUser, CreateDate)
    values ('LB012-0001', 'S01', 'L012-A1', 'P012-01', 50, 'LOT0121', 'Box', 'Purchase', 'Open', null, 'admin', '2026-12-01 08:00:00'),
           ('LB012-0002', 'S01', 'L012-A1', 'P012-01', 50, 'LOT0121', 'Box', 'Purchase', 'Open', null, 'admin', '2026-12-01 08:00:00'),
           ('LB012-0003', 'S01', 'L012-A2', 'P012-01', 30, 'LOT0122', 'Box', 'Purchase', 'Open', null, 'admin', '2026-12-01 08:00:00'),
           ('LB012-0004', 'S01', 'L012-A1', 'P012-02', 20, 'LOT0123', 'Box', 'Purchase', 'Open', null, 'admin', '2026-12-01 08:00:00'),
           ('LB012-0005', 'S01', 'L012-A1', 'P012-02', 20, 'LOT0123', 'Box', 'Purchase', 'Open', 'TP012-02', 'admin', '2026-12-01 08:00:00'),
           ('LB012-0006', 'S01', 'L012-A2', 'P012-02', 20, 'LOT0123', 'Box', 'Purchase', 'Open', 'TP012-02', 'admin', '2026-12-01 08:00:00'),
           ('LB012-0007', 'S01', 'L012-C1', 'P012-01', 25, 'LOT0124', 'Box', 'Purchase', 'Open', null, 'admin', '2026-12-01 08:00:00'),
           ('LB012-0008', 'S01', 'L012-C1', 'P012-01', 10, 'LOT0124', 'Box', 'Purchase', 'Open', null, 'admin', '2026-12-01 08:00:00'),
           ('LB012-0009', 'S01', 'L012-C1', 'P012-01', 15, 'LOT0124', 'Box', 'Purchase', 'Open', null, 'admin', '2026-12-01 08:00:00'),
           ('LB012-0010', 'S01', 'L012-A1', 'P012-02', 20, 'LOT0125', 'Box', 'Purchase', 'Open', null, 'admin', '2026-12-01 08:00:00'),
           ('LB012-0011', 'S01', 'L012-A1', 'P012-02', 20, 'LOT0125', 'Box', 'Purchase', 'Open', null, 'admin', '2026-12-01 08:00:00'),
           ('LB012-0012', 'S01', 'L012-A1', 'P012-02', 20, 'LOT0125', 'Box', 'Purchase', 'Open', null, 'admin', '2026-12-01 08:00:00'),
           ('LB012-0013', 'S01', 'L012-A1', 'P012-01', 50, 'LOT0126', 'Box', 'Purchase', 'Open', null, 'admin', '2026-12-01 08:00:00'),
           ('LB012-0014', 'S01', 'L012-A1', 'P012-01', 50, 'LOT0126', 'Box', 'Purchase', 'Open', null, 'admin', '2026-12-01 08:00:00'),
           ('LB012-0015', 'S01', 'L012-A1', 'P012-01', 50, 'LOT0121', 'Box', 'Purchase', 'Close', null, 'admin', '2026-12-01 08:00:00'),
           ('M012-0001', 'S01', 'L012-B1', 'P012-04', 1, null, 'Mould', 'Purchase', 'Open', null, 'admin', '2026-03-01 08:00:00');
insert into WMS_Label (LabelID, SiteCode, LocationCode, PartCode, SNP, LabelType, LabelSource, LabelStatus, PlanOrderCode, CreateUser, CreateDate)
    values ('BX012-0001', 'S01', 'L012-B1', 'P012-03', 4, 'Box', 'ExecutiveOrder', 'Open', 'EO012-002', 'admin', '2026-12-02 08:00:00'),
           ('BX012-0009', 'S01', 'L012-B1', 'P012-03', 4, 'Box', 'ExecutiveOrder', 'Open', 'EO012-003', 'admin', '2026-12-03 08:00:00');
-- A transfer done before: LB012-0001 moved from L012-A2 to L012-A1.
insert into WMS_TranMaster values ('TR2612010001', 'TRQ', 'S01', 'L012-A1', '调拨', '', 'Close', '2026-12-01 09:00:00', 1, 'admin', '2026-12-01 09:00:00', 'admin', '2026-12-01 09:05:00');
insert into WMS_TranLabel values ('TR2612010001', 'TRQ', 1, 'LB012-0001', 'P012-01', 50, 'S01', 'L012-A2', 'LOT0121', null, 'S01', 'L012-A1', 'LOT0121', null,
    null, '', '调拨', 'Close', 'admin', '2026-12-01 09:00:00', 'admin', '2026-12-01 09:05:00');

-- Inspections: two open (QC012-001, QC012-002) and one passed of the mould's label; their trace records.
insert into QCS_TraceMaster values ('13000000-0000-0000-0012-000000000001', 'S01', 'C01', 'LB012-0003', null, 'P012-01', 'LOT0122', null, 'PL01', 'A', 'QC012-001', '0', '10', 'admin', '2026-12-02 08:00:00', null, null);
insert into QCS_TraceMaster values ('13000000-0000-0000-0012-000000000002', 'S01', 'C01', 'LB012-0004', null, 'P012-02', 'LOT0123', null, 'PL01', 'A', 'QC012-002', '0', '10', 'admin', '2026-12-02 08:30:00', null, null);
insert into QCS_TraceMaster values ('13000000-0000-0000-0012-000000000003', 'S01', 'C01', 'M012-0001', null, 'P012-04', null, null, 'PL01', 'A', 'QC012-003', '2', '30', 'admin', '2026-11-20 08:00:00', 'admin', '2026-11-20 10:00:00');
insert into QCS_InspectMaster values ('14000000-0000-0000-0012-000000000001', '13000000-0000-0000-0012-000000000001', 'QC012-001', 0, 'Save', 'P012-01', 'A', 'C01', '来料检验', 'LOT0122', null, 'PL01', 'A', 'LB012-0003', null, 'V012', 30, 5, 'admin', '2026-12-02 08:00:00', null, null);
insert into QCS_InspectMaster values ('14000000-0000-0000-0012-000000000002', '13000000-0000-0000-0012-000000000002', 'QC012-002', 0, 'Save', 'P012-02', 'A', 'C01', '来料检验', 'LOT0123', null, 'PL01', 'A', 'LB012-0004', null, 'V012', 20, 3, 'admin', '2026-12-02 08:30:00', null, null);
insert into QCS_InspectMaster values ('14000000-0000-0000-0012-000000000003', '13000000-0000-0000-0012-000000000003', 'QC012-003', 1, 'Close', 'P012-04', 'A', 'C01', '模具点检', null, null, 'PL01', 'A', 'M012-0001', null, 'V012', 2, 2, 'admin', '2026-11-20 08:00:00', 'admin', '2026-11-20 10:00:00');
insert into QCS_InspectDetail select ID, IsPass, null, null from QCS_InspectMaster where Number like 'QC012-%';

-- Executive orders (FuncType EO) of electric boxes P012-03: EO012-001 to print labels for, EO012-002 and EO012-003 with their PIDs to pack.
insert into MES_ExecutiveOrder values ('15000000-0000-0000-0012-000000000001', 'EO012-001', 1, 'WO012-001', '标准', 'Release', 'S01', 'D012', '装配车间', 'PL01', '装配一线', 'P012-03', '2026-12-01', 'LOT-EO1', 4, 10, 0, 12.5, 'EO', 0);
insert into MES_ExecutiveOrder values ('15000000-0000-0000-0012-000000000002', 'EO012-002', 1, 'WO012-002', '标准', 'Start', 'S01', 'D012', '装配车间', 'PL01', '装配一线', 'P012-03', '2026-12-02', 'LOT-EO2', 4, 8, 8, 12.5, 'EO', 0);
insert into MES_ExecutiveOrder values ('15000000-0000-0000-0012-000000000003', 'EO012-003', 1, 'WO012-003', '标准', 'Complete', 'S01', 'D012', '装配车间', 'PL01', '装配一线', 'P012-03', '2026-11-28', 'LOT-EO3', 4, 5, 5, 12.5, 'EO', 0);
insert into MES_ExecutiveOrderLabel values ('16000000-0000-0000-0012-000000000001', '15000000-0000-0000-0012-000000000002', 'SN012-0001', '1'),
    ('16000000-0000-0000-0012-000000000002', '15000000-0000-0000-0012-000000000002', 'SN012-0002', '2'),
    ('16000000-0000-0000-0012-000000000003', '15000000-0000-0000-0012-000000000002', 'SN012-0003', '3'),
    ('16000000-0000-0000-0012-000000000004', '15000000-0000-0000-0012-000000000002', 'SN012-0004', '4'),
    ('16000000-0000-0000-0012-000000000005', '15000000-0000-0000-0012-000000000002', 'SN012-0005', '5'),
    ('16000000-0000-0000-0012-000000000006', '15000000-0000-0000-0012-000000000002', 'SN012-0006', '6'),
    ('16000000-0000-0000-0012-000000000007', '15000000-0000-0000-0012-000000000002', 'SN012-0007', '7'),
    ('16000000-0000-0000-0012-000000000008', '15000000-0000-0000-0012-000000000002', 'SN012-0008', '8'),
    ('16000000-0000-0000-0012-000000000009', '15000000-0000-0000-0012-000000000003', 'SN012-0009', '1'),
    ('16000000-0000-0000-0012-000000000010', '15000000-0000-0000-0012-000000000003', 'SN012-0010', '2'),
    ('16000000-0000-0000-0012-000000000011', '15000000-0000-0000-0012-000000000003', 'SN012-0011', '3'),
    ('16000000-0000-0000-0012-000000000012', '15000000-0000-0000-0012-000000000003', 'SN012-0012', '4'),
    ('16000000-0000-0000-0012-000000000013', '15000000-0000-0000-0012-000000000003', 'SN012-0013', '5');
-- EO012-003's box BX012-0009 is full (SN012-0009..0012); SN012-0013 was taken out of it.
insert into WMS_PrintMaster values ('PK2612030001', 'PK', 'S01', 'P012-03', 'EO012-003', 4, 'BX012-0009', 'Close', 'admin', '2026-12-03 08:00:00', 'admin', '2026-12-03 09:00:00');
insert into WMS_PID_Label (Number, FuncType, PID, Status, CreateUser, CreateDate) values ('PK2612030001', 'PK', 'SN012-0009', 'Close', 'admin', '2026-12-03 08:10:00'),
    ('PK2612030001', 'PK', 'SN012-0010', 'Close', 'admin', '2026-12-03 08:11:00'), ('PK2612030001', 'PK', 'SN012-0011', 'Close', 'admin', '2026-12-03 08:12:00'),
    ('PK2612030001', 'PK', 'SN012-0012', 'Close', 'admin', '2026-12-03 08:13:00'), ('PK2612030001', 'PK', 'SN012-0013', 'Extract', 'admin', '2026-12-03 08:14:00');

-- Plan orders (FuncType DH): PO012-001 line 1 released for labels, line 2 not yet.
insert into PGM_OrderMaster values ('PO012-001', 'DH', 'S01', '2026-12-01', '2026-12-05', 'V012', 0);
insert into PGM_OrderDetail values ('17000000-0000-0000-0012-000000000001', 'PO012-001', 1, 'P012-01', '2', 100, 0, 50, 'LOT-DH1', 'V-LOT1', 'REF1', 0, null, null);
insert into PGM_OrderDetail values ('17000000-0000-0000-0012-000000000002', 'PO012-001', 2, 'P012-02', '0', 40, 0, 20, 'LOT-DH2', 'V-LOT2', 'REF2', 0, null, null);
