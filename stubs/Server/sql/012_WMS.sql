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
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000001221', 'WMS_MergeLabel', '合箱改标签', 'WMS.MergeLabel', null, 'FrmSplitMerge', 'e0000000-0000-0000-0000-000000000012', 'f0000000-0000-0000-0001-000000001221', '90000000-0000-0000-0012-000000000001', null, 'wms', 0, 1221, null, null, 'b0000000-0000-0000-0000-000000000012');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000001222', 'WMS_SplitLabel', '拆箱改标签', 'WMS.SplitLabel', null, 'FrmSplitMerge', 'e0000000-0000-0000-0000-000000000012', 'f0000000-0000-0000-0001-000000001222', '90000000-0000-0000-0012-000000000001', null, 'wms', 0, 1222, null, null, 'b0000000-0000-0000-0000-000000000012');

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
insert into SYS_FuncD values ('WMS_MergeLabel', 'MoveCode', 'MRGL', '合箱改标签');
insert into SYS_FuncD values ('WMS_MergeLabel', 'Setting', 'C', 'S 拆箱 / C 合箱');
insert into SYS_FuncD values ('WMS_MergeLabel', 'IsCSUpdLabel', '1', '合入目标标签');
insert into SYS_FuncD values ('WMS_SplitLabel', 'MoveCode', 'SPLL', '拆箱改标签');
insert into SYS_FuncD values ('WMS_SplitLabel', 'Setting', 'S', 'S 拆箱 / C 合箱');
insert into SYS_FuncD values ('WMS_SplitLabel', 'IsCSUpdLabel', '1', '从标签拆出新标签');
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
insert into MDC_PrintOption values ('WMS_MergeLabel', 'Package', 'S01', null, 'F012-LBL', 'BT012', 'PrintDirectly', 1, 'Code', null);
insert into MDC_PrintOption values ('WMS_SplitLabel', 'Package', 'S01', null, 'F012-LBL', 'BT012', 'PrintDirectly', 1, 'Code', null);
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

-- Texts: the procedures answer a message code (012's own begin W012); the screens show its text ({0} the document, {1} the label).
insert or ignore into SYS_Message values ('Detail', 'zh_Hans', '明细');
insert or ignore into SYS_Message values ('NotContext', 'zh_Hans', '暂时没有数据');
insert or ignore into SYS_Message values ('NotFormat', 'zh_Hans', '未找到打印格式');
insert or ignore into SYS_Message values ('NotFormatDetail', 'zh_Hans', '打印格式没有内容');
insert or ignore into SYS_Message values ('SaveSucess', 'zh_Hans', '保存成功');
insert or ignore into SYS_Message values ('W012NotLabel', 'zh_Hans', '标签{1}不存在');
insert or ignore into SYS_Message values ('W012LabelNotStock', 'zh_Hans', '标签{1}不在库');
insert or ignore into SYS_Message values ('W012LabelInOther', 'zh_Hans', '标签{1}在其他未结单据中');
insert or ignore into SYS_Message values ('W012LabelScanned', 'zh_Hans', '标签{1}已在单据{0}中');
insert or ignore into SYS_Message values ('W012LabelOnPallet', 'zh_Hans', '标签{1}已在其他托盘上');
insert or ignore into SYS_Message values ('W012LabelNotOnPallet', 'zh_Hans', '标签{1}不在托盘上');
insert or ignore into SYS_Message values ('W012NotInNumber', 'zh_Hans', '标签{1}不在单据{0}中');
insert or ignore into SYS_Message values ('W012QtyOver', 'zh_Hans', '数量超过标签{1}的数量');
insert or ignore into SYS_Message values ('W012PartNotMatch', 'zh_Hans', '标签{1}的物料与单据{0}不同');
insert or ignore into SYS_Message values ('W012LotNotMatch', 'zh_Hans', '标签{1}的批号与单据{0}不同');
insert or ignore into SYS_Message values ('W012LocNotMatch', 'zh_Hans', '标签{1}的储位与单据{0}不同');
insert or ignore into SYS_Message values ('W012ScanOK', 'zh_Hans', '标签{1}已扫入单据{0}');
insert or ignore into SYS_Message values ('W012QtyChanged', 'zh_Hans', '标签{1}的数量已更改');
insert or ignore into SYS_Message values ('W012LabelDeleted', 'zh_Hans', '标签{1}已从单据{0}删除');
insert or ignore into SYS_Message values ('W012NumberNotOpen', 'zh_Hans', '单据{0}不是未结单据');
insert or ignore into SYS_Message values ('W012NumberNoLabel', 'zh_Hans', '单据{0}没有标签');
insert or ignore into SYS_Message values ('W012QtyNotMatch', 'zh_Hans', '拆分后的数量与标签数量{1}不符');
insert or ignore into SYS_Message values ('W012Submited', 'zh_Hans', '单据{0}已提交');
insert or ignore into SYS_Message values ('W012NotOrder', 'zh_Hans', '单据不可打印');
insert or ignore into SYS_Message values ('W012OverPrintQty', 'zh_Hans', '超过允许打印数量');
insert or ignore into SYS_Message values ('W012LabelCreated', 'zh_Hans', '标签已生成');
insert or ignore into SYS_Message values ('W012NotPID', 'zh_Hans', 'PID不存在');
insert or ignore into SYS_Message values ('W012PIDPacked', 'zh_Hans', 'PID已装箱');
insert or ignore into SYS_Message values ('W012PIDNotPacked', 'zh_Hans', 'PID未装箱');
insert or ignore into SYS_Message values ('W012PIDPartNotMatch', 'zh_Hans', 'PID的物料与箱不同');
insert or ignore into SYS_Message values ('W012BoxClosed', 'zh_Hans', '箱已装满');
insert or ignore into SYS_Message values ('W012NotBoxLabel', 'zh_Hans', '箱标签不存在');
insert or ignore into SYS_Message values ('W012PackBoxOK', 'zh_Hans', '请扫描PID装箱');
insert or ignore into SYS_Message values ('W012PackOK', 'zh_Hans', 'PID装箱成功');
insert or ignore into SYS_Message values ('W012BoxFull', 'zh_Hans', '箱已装满');
insert or ignore into SYS_Message values ('W012NoPID', 'zh_Hans', '箱中没有PID');
insert or ignore into SYS_Message values ('W012PIDExtracted', 'zh_Hans', 'PID已从箱中提取');
insert or ignore into SYS_Message values ('IsPrint', 'zh_Hans', '箱数量不大于已装数量，确定更改并打印箱标签？');
insert or ignore into SYS_Message values ('NotPID', 'zh_Hans', '检验标签不存在');
insert or ignore into SYS_Message values ('PIDPacked', 'zh_Hans', '检验标签已装箱');
insert or ignore into SYS_Message values ('PackPIDOK', 'zh_Hans', '装箱成功');
insert or ignore into SYS_Message values ('PackPrintOK', 'zh_Hans', '整箱完成，箱标签已打印');
insert or ignore into SYS_Message values ('NotNumber', 'zh_Hans', '单据{0}不存在或已关闭');

-- List boxes.
insert or ignore into SYS_ListBoxDetail values ('WMS_TranOrderStatus', 'Open', '未结', 'zh_Hans', null, 1);
insert or ignore into SYS_ListBoxDetail values ('WMS_TranOrderStatus', 'Close', '已提交', 'zh_Hans', null, 2);
insert or ignore into SYS_ListBoxDetail values ('WMS_TranOrderStatus', 'Cancel', '已取消', 'zh_Hans', null, 3);
insert or ignore into SYS_ListBoxDetail values ('InspectPass', '1', '待检', 'zh_Hans', null, 1);
insert or ignore into SYS_ListBoxDetail values ('InspectPass', '2', '合格', 'zh_Hans', null, 2);
insert or ignore into SYS_ListBoxDetail values ('InspectPass', '3', '锁定', 'zh_Hans', null, 3);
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

-- The quality inspector wms012 (password user123, as user's): the 仓库管理 screens, and the one who inspects the 012 parts.
-- (Its ID sorts before the other accounts'.)
insert into SYS_Users (ID, Code, Name, Password, Remark, IsEnable) values ('9f000000-0000-0000-0012-000000000001', 'wms012', '仓库质检员', 'RRvM1pMwIaU=', 'WMS', 1);
insert into SYS_UserDomain values ('9f000000-0000-0000-0012-000000000001', 'd0000000-0000-0000-0000-000000000001');
insert into SYS_UserCompany values ('9f000000-0000-0000-0012-000000000001', 'c0000000-0000-0000-0000-000000000001', 1);
insert into SYS_UserSite values ('9f000000-0000-0000-0012-000000000001', '50000000-0000-0000-0000-000000000001', 1);
insert into SYS_UserMenu select '9f000000-0000-0000-0012-000000000001', ID from SYS_Menu where Menu_Code = 'WMS' or Menu_Code like 'WMS.%';

-- Master data of site S01: two warehouses with their locations, parts, toolings, pallets; admin, user and wms012 may use them all.
insert into MDC_Warehouse values ('W012-1', '原料仓', 'S01');
insert into MDC_Warehouse values ('W012-2', '成品仓', 'S01');
insert into MDC_Location values ('10000000-0000-0000-0012-000000000001', 'L012-A1', '原料A1', 'W012-1', 'S01', 0);
insert into MDC_Location values ('10000000-0000-0000-0012-000000000002', 'L012-A2', '原料A2', 'W012-1', 'S01', 0);
insert into MDC_Location values ('10000000-0000-0000-0012-000000000003', 'L012-B1', '成品B1', 'W012-2', 'S01', 0);
insert into MDC_Location values ('10000000-0000-0000-0012-000000000004', 'L012-C1', '拆合区C1', 'W012-2', 'S01', 0);
insert into MDC_WarehouseValid select u.Code, w.WarehouseCode from SYS_Users u, MDC_Warehouse w where u.Code in ('admin', 'user', 'wms012') and w.WarehouseCode like 'W012-%';
insert into MDC_LocationValid select u.Code, l.LocationCode from SYS_Users u, MDC_Location l where u.Code in ('admin', 'user', 'wms012') and l.LocationCode like 'L012-%';
insert into Part (ID, Code, Name, Spec, UM, PartCate_Code, PartCate_Name, SNP) values ('00000000-0012-0000-0000-000000000001', 'P012-01', '轴承座', 'BS-100', '个', 'RM', '原材料', 50),
    ('00000000-0012-0000-0000-000000000002', 'P012-02', '端盖', 'EC-20', '个', 'RM', '原材料', 20),
    ('00000000-0012-0000-0000-000000000003', 'P012-03', '电控箱', 'EB-4', '台', 'FG', '成品', 4),
    ('00000000-0012-0000-0000-000000000004', 'P012-04', '冲压模具', 'M-200', '套', 'MD', '模具', 1);
insert into MDC_PartValid select 'wms012', 'S01', Code, 1 from Part where Code in ('P012-01', 'P012-02');
insert into MDC_Tooling values ('12000000-0000-0000-0012-000000000001', 'T012-01', '冲压夹具', 'S01', 0);
insert into MDC_Tooling values ('12000000-0000-0000-0012-000000000002', 'T012-02', '焊接夹具', 'S01', 0);
insert into WMS_Pallet values ('TP012-01', '托盘1', 'S01', 'Open');
insert into WMS_Pallet values ('TP012-02', '托盘2', 'S01', 'Open');
insert into MDC_Mould values ('M012-0001', '上盖冲压模', 'MD-01', 'EB-4', '850kg', 'SKD11', '冲压车间', '连续模', '1x2', '4', '模具一组', '2026-03-01');

-- Labels: LB012-0001..0014 in stock (0007..0009 and 2901..2904 in L012-C1 to split and merge, the others in W012-1; 0005, 0006 on pallet TP012-02),
-- 0015 out of stock, the mould M012-0001, the boxes BX012-0001 (to pack) and BX012-0009 (packed).
insert into WMS_Label (LabelID, SiteCode, LocationCode, PartCode, Lot, Qty, LabelStatus, CreateUser, CreateDate)
    values ('LB012-0001', 'S01', 'L012-A1', 'P012-01', 'LOT0121', 50, 'Open', 'admin', '2026-12-01 08:00:00'),
           ('LB012-0002', 'S01', 'L012-A1', 'P012-01', 'LOT0121', 50, 'Open', 'admin', '2026-12-01 08:00:00'),
           ('LB012-0003', 'S01', 'L012-A2', 'P012-01', 'LOT0122', 30, 'Open', 'admin', '2026-12-01 08:00:00'),
           ('LB012-0004', 'S01', 'L012-A1', 'P012-02', 'LOT0123', 20, 'Open', 'admin', '2026-12-01 08:00:00'),
           ('LB012-0005', 'S01', 'L012-A1', 'P012-02', 'LOT0123', 20, 'Open', 'admin', '2026-12-01 08:00:00'),
           ('LB012-0006', 'S01', 'L012-A2', 'P012-02', 'LOT0123', 20, 'Open', 'admin', '2026-12-01 08:00:00'),
           ('LB012-0007', 'S01', 'L012-C1', 'P012-01', 'LOT0124', 25, 'Open', 'admin', '2026-12-01 08:00:00'),
           ('LB012-0008', 'S01', 'L012-C1', 'P012-01', 'LOT0124', 10, 'Open', 'admin', '2026-12-01 08:00:00'),
           ('LB012-0009', 'S01', 'L012-C1', 'P012-01', 'LOT0124', 15, 'Open', 'admin', '2026-12-01 08:00:00'),
           ('LB012-0010', 'S01', 'L012-A1', 'P012-02', 'LOT0125', 20, 'Open', 'admin', '2026-12-01 08:00:00'),
           ('LB012-0011', 'S01', 'L012-A1', 'P012-02', 'LOT0125', 20, 'Open', 'admin', '2026-12-01 08:00:00'),
           ('LB012-0012', 'S01', 'L012-A1', 'P012-02', 'LOT0125', 20, 'Open', 'admin', '2026-12-01 08:00:00'),
           ('LB012-0013', 'S01', 'L012-A1', 'P012-01', 'LOT0126', 50, 'Open', 'admin', '2026-12-01 08:00:00'),
           ('LB012-0014', 'S01', 'L012-A1', 'P012-01', 'LOT0126', 50, 'Open', 'admin', '2026-12-01 08:00:00'),
           ('LB012-0015', 'S01', 'L012-A1', 'P012-01', 'LOT0121', 50, 'Close', 'admin', '2026-12-01 08:00:00'),
           ('LB012-2901', 'S01', 'L012-C1', 'P012-01', 'LOT0124', 20, 'Open', 'admin', '2026-12-01 08:00:00'),
           ('LB012-2902', 'S01', 'L012-C1', 'P012-01', 'LOT0124', 10, 'Open', 'admin', '2026-12-01 08:00:00'),
           ('LB012-2903', 'S01', 'L012-C1', 'P012-01', 'LOT0124', 30, 'Open', 'admin', '2026-12-01 08:00:00'),
           ('LB012-2904', 'S01', 'L012-C1', 'P012-01', 'LOT0124', 5, 'Open', 'admin', '2026-12-01 08:00:00'),
           ('M012-0001', 'S01', 'L012-B1', 'P012-04', null, 1, 'Open', 'admin', '2026-03-01 08:00:00'),
           ('BX012-0001', 'S01', 'L012-B1', 'P012-03', null, 4, 'Open', 'admin', '2026-12-02 08:00:00'),
           ('BX012-0009', 'S01', 'L012-B1', 'P012-03', null, 4, 'Open', 'admin', '2026-12-03 08:00:00');
insert into WMS_LabelExt (LabelID, LabelType, LabelSource) select LabelID, 'Box', 'Purchase' from WMS_Label where LabelID like 'LB012-%';
update WMS_LabelExt set PalletCode = 'TP012-02' where LabelID in ('LB012-0005', 'LB012-0006');
insert into WMS_LabelExt (LabelID, LabelType, LabelSource, PlanOrderCode) values ('M012-0001', 'Mould', 'Purchase', null),
    ('BX012-0001', 'Box', 'ExecutiveOrder', 'EO012-002'), ('BX012-0009', 'Box', 'ExecutiveOrder', 'EO012-003');
-- A transfer done before: LB012-0001 moved from L012-A2 to L012-A1.
insert into WMS_TranMaster values ('TR2612010001', 'TRQ', 'S01', 'L012-A1', '调拨', '', 'Close', '2026-12-01 09:00:00', 1, 'admin', '2026-12-01 09:00:00', 'admin', '2026-12-01 09:05:00');
insert into WMS_TranLabel values ('TR2612010001', 'TRQ', 1, 'LB012-0001', 'P012-01', 50, 'S01', 'L012-A2', 'LOT0121', null, 'S01', 'L012-A1', 'LOT0121', null,
    null, '', '调拨', 'Close', 'admin', '2026-12-01 09:00:00', 'admin', '2026-12-01 09:05:00');

-- Inspections: two open (QC012-001, QC012-002) and one passed of the mould's label; their trace records.
insert into QCS_TraceMaster (ID, LabelID, SiteCode, PartCode, PartName, Lot, ProduceLineCode, ShiftCode, InspectNumber, IsPass, InspectStatus)
    values ('13000000-0000-0000-0012-000000000001', 'LB012-0003', 'S01', 'P012-01', '轴承座', 'LOT0122', 'PL01', 'A', 'QC012-001', '0', '10'),
           ('13000000-0000-0000-0012-000000000002', 'LB012-0004', 'S01', 'P012-02', '端盖', 'LOT0123', 'PL01', 'A', 'QC012-002', '0', '10'),
           ('13000000-0000-0000-0012-000000000003', 'M012-0001', 'S01', 'P012-04', '冲压模具', null, 'PL01', 'A', 'QC012-003', '2', '30');
insert into QCS_InspectMaster (ID, TraceMasterID, Number, IsPass, Status, CompanyCode, PartCode, Version, Remark, Lot, ProduceLineCode, ShiftCode,
    LabelID, SupplierCode, InspectQty, LATQty, CreateUser, CreateDate)
    values ('14000000-0000-0000-0012-000000000001', '13000000-0000-0000-0012-000000000001', 'QC012-001', '0', 'Save', 'S01', 'P012-01', 'A', '来料检验',
               'LOT0122', 'PL01', 'A', 'LB012-0003', 'V012', 30, 5, 'admin', '2026-12-02 08:00:00'),
           ('14000000-0000-0000-0012-000000000002', '13000000-0000-0000-0012-000000000002', 'QC012-002', '0', 'Save', 'S01', 'P012-02', 'A', '来料检验',
               'LOT0123', 'PL01', 'A', 'LB012-0004', 'V012', 20, 3, 'admin', '2026-12-02 08:30:00'),
           ('14000000-0000-0000-0012-000000000003', '13000000-0000-0000-0012-000000000003', 'QC012-003', 'True', 'Close', 'S01', 'P012-04', 'A', '模具点检',
               null, 'PL01', 'A', 'M012-0001', 'V012', 2, 2, 'admin', '2026-11-20 08:00:00');
insert into QCS_InspectDetail (ID, IsPass) select ID, IsPass from QCS_InspectMaster where Number like 'QC012-%';

-- Executive orders of electric boxes P012-03: EO012-001 to print labels for, EO012-002 with its PIDs SN012-0001..0008 to pack,
-- EO012-003 whose box BX012-0009 is full (SN012-0009..0012); SN012-0013 was taken out of it.
insert into MES_ExecutiveOrder (ID, Number, PartCode, Qty, ExecutiveOrderStatus, SiteCode, PlanProduceLineCode, BeginDate, PrintQty, CreateUser, CreateDate)
    values ('15000000-0000-0000-0012-000000000001', 'EO012-001', 'P012-03', 10, 'Release', 'S01', 'PL01', '2026-12-01', 0, 'admin', '2026-12-01 08:00:00'),
           ('15000000-0000-0000-0012-000000000002', 'EO012-002', 'P012-03', 8, 'Start', 'S01', 'PL01', '2026-12-02', 8, 'admin', '2026-12-02 08:00:00'),
           ('15000000-0000-0000-0012-000000000003', 'EO012-003', 'P012-03', 5, 'Complete', 'S01', 'PL01', '2026-11-28', 5, 'admin', '2026-11-28 08:00:00');
insert into WMS_PID (PID, ExecutiveOrderNumber, SiteCode, PartCode) values ('SN012-0001', 'EO012-002', 'S01', 'P012-03'),
    ('SN012-0002', 'EO012-002', 'S01', 'P012-03'), ('SN012-0003', 'EO012-002', 'S01', 'P012-03'), ('SN012-0004', 'EO012-002', 'S01', 'P012-03'),
    ('SN012-0005', 'EO012-002', 'S01', 'P012-03'), ('SN012-0006', 'EO012-002', 'S01', 'P012-03'), ('SN012-0007', 'EO012-002', 'S01', 'P012-03'),
    ('SN012-0008', 'EO012-002', 'S01', 'P012-03'), ('SN012-0013', 'EO012-003', 'S01', 'P012-03');
insert into WMS_PrintMaster (Number, FuncType, ExecutiveOrderNumber, SiteCode, PartCode, SNP, Status, LabelID, UpdateUser, UpdateDate)
    values ('BXEO012-003-01', 'PK', 'EO012-003', 'S01', 'P012-03', 4, 'Close', 'BX012-0009', 'admin', '2026-12-03 09:00:00');
insert into WMS_PID (PID, ExecutiveOrderNumber, SiteCode, PartCode, Number, Status, UpdateUser, UpdateDate) values ('SN012-0009', 'EO012-003', 'S01', 'P012-03', 'BXEO012-003-01', 'Close', 'admin', '2026-12-03 09:00:00'),
    ('SN012-0010', 'EO012-003', 'S01', 'P012-03', 'BXEO012-003-01', 'Close', 'admin', '2026-12-03 09:00:00'), ('SN012-0011', 'EO012-003', 'S01', 'P012-03', 'BXEO012-003-01', 'Close', 'admin', '2026-12-03 09:00:00'),
    ('SN012-0012', 'EO012-003', 'S01', 'P012-03', 'BXEO012-003-01', 'Close', 'admin', '2026-12-03 09:00:00');
insert into WMS_PIDExtract (PID, Number, FuncType, LabelID, CreateUser, CreateDate) values ('SN012-0013', 'BXEO012-003-01', 'PKX', 'BX012-0009', 'admin', '2026-12-03 10:00:00');

-- Plan orders (FuncType DH): PO012-001 line 1 released for labels, line 2 not yet.
insert into PGM_OrderMaster values ('PO012-001', 'DH', 'S01', '2026-12-01', '2026-12-05', 'V012', 0);
insert into PGM_OrderDetail values ('17000000-0000-0000-0012-000000000001', 'PO012-001', 1, 'P012-01', '2', 100, 0, 50, 'LOT-DH1', 'V-LOT1', 'REF1', 0, null, null);
insert into PGM_OrderDetail values ('17000000-0000-0000-0012-000000000002', 'PO012-001', 2, 'P012-02', '0', 40, 0, 20, 'LOT-DH2', 'V-LOT2', 'REF2', 0, null, null);
