-- 005 LabelScan: the menu screens and their settings, the messages its procedures answer, and seed data of site S01:
-- parts P005-01..05; locations L005-A1/A2 (warehouse W005-01) and L005-B1/B2 (W005-02); customer C005-01; pallets P005-01 (empty),
-- P005-02 (L005-0006/0007) and P005-03 (L005-0008); labels L005-0001..0019 (L005-0009 out of stock; L005-0015..0018 in L005-B1), L005-1001..1031 (L005-B2),
-- L005-2901..2930 (part P005-05, L005-29 of W005-29, on pallet P005-29);
-- an old transfer of L005-0001; inspections QC005-001/002; customer labels CL005-001/002; source documents DN005-001/002;
-- the pieces PID005-01..04 of work order WO005-001 to pack; WL005-001 for the availability.
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000501', 'LabelScan_Label', '标签查询', 'LabelScan.Label', null, 'FrmLabel', 'e0000000-0000-0000-0000-000000000005', 'f0000000-0000-0000-0001-000000000501', null, null, 'labelscan', 0, 501, null, null, 'b0000000-0000-0000-0000-000000000005');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000502', 'LabelScan_InPallet', '托盘绑定', 'LabelScan.InPallet', null, 'FrmInPallet', 'e0000000-0000-0000-0000-000000000005', 'f0000000-0000-0000-0001-000000000502', '90000000-0000-0000-0005-000000000001', null, 'labelscan', 0, 502, null, null, 'b0000000-0000-0000-0000-000000000005');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000503', 'LabelScan_Split', '标签拆分', 'LabelScan.Split', null, 'FrmSplitMerge', 'e0000000-0000-0000-0000-000000000005', 'f0000000-0000-0000-0001-000000000503', null, null, 'labelscan', 0, 503, null, null, 'b0000000-0000-0000-0000-000000000005');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000504', 'LabelScan_Merge', '标签合并', 'LabelScan.Merge', null, 'FrmSplitMerge', 'e0000000-0000-0000-0000-000000000005', 'f0000000-0000-0000-0001-000000000504', null, null, 'labelscan', 0, 504, null, null, 'b0000000-0000-0000-0000-000000000005');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000505', 'LabelScan_PackLabels', '包装标签', 'LabelScan.PackLabels', null, 'FrmPackLabels', 'e0000000-0000-0000-0000-000000000005', 'f0000000-0000-0000-0001-000000000505', null, null, 'labelscan', 0, 505, null, null, 'b0000000-0000-0000-0000-000000000005');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000506', 'LabelScan_Location', '库位标签', 'LabelScan.Location', null, 'FrmLabelLocation', 'e0000000-0000-0000-0000-000000000005', 'f0000000-0000-0000-0001-000000000506', null, null, 'labelscan', 0, 506, null, null, 'b0000000-0000-0000-0000-000000000005');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000507', 'LabelScan_Warehouse', '仓库标签', 'LabelScan.Warehouse', null, 'FrmLabelWarehouse', 'e0000000-0000-0000-0000-000000000005', 'f0000000-0000-0000-0001-000000000507', null, null, 'labelscan', 0, 507, null, null, 'b0000000-0000-0000-0000-000000000005');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000508', 'LabelScan_Part', '物料标签', 'LabelScan.Part', null, 'FrmLabelPart', 'e0000000-0000-0000-0000-000000000005', 'f0000000-0000-0000-0001-000000000508', null, null, 'labelscan', 0, 508, null, null, 'b0000000-0000-0000-0000-000000000005');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000509', 'LabelScan_Inspect', '质检', 'LabelScan.Inspect', null, 'FrmInspectMaster', 'e0000000-0000-0000-0000-000000000005', 'f0000000-0000-0000-0001-000000000509', null, null, 'labelscan', 0, 509, null, null, 'b0000000-0000-0000-0000-000000000005');
insert into SYS_Menu values ('e0000000-0000-0000-0001-00000000050a', 'LabelScan_Availability', '标签有效期', 'LabelScan.Availability', null, 'FrmLabelAvailabilityMaster', 'e0000000-0000-0000-0000-000000000005', 'f0000000-0000-0000-0001-00000000050a', '90000000-0000-0000-0005-000000000002', null, 'labelscan', 0, 510, null, null, 'b0000000-0000-0000-0000-000000000005');
insert into SYS_Menu values ('e0000000-0000-0000-0001-00000000050b', 'LabelScan_OrderScan', '来源单据扫描', 'LabelScan.OrderScan', null, 'FrmOrderScan', 'e0000000-0000-0000-0000-000000000005', 'f0000000-0000-0000-0001-00000000050b', null, null, 'labelscan', 0, 511, null, null, 'b0000000-0000-0000-0000-000000000005');
insert into SYS_Menu values ('e0000000-0000-0000-0001-00000000050c', 'LabelScan_PartValid', '客户标签验证', 'LabelScan.PartValid', null, 'FrmPartValid', 'e0000000-0000-0000-0000-000000000005', 'f0000000-0000-0000-0001-00000000050c', null, null, 'labelscan', 0, 512, null, null, 'b0000000-0000-0000-0000-000000000005');
insert into SYS_Menu values ('e0000000-0000-0000-0001-00000000050d', 'LabelScan_PackPrint', '装箱打印', 'LabelScan.PackPrint', null, 'FrmPackPrint', 'e0000000-0000-0000-0000-000000000005', 'f0000000-0000-0000-0001-00000000050d', null, null, 'labelscan', 0, 513, null, null, 'b0000000-0000-0000-0000-000000000005');
insert into SYS_CodeRules (ID, Code, Name, Prefix, DateFormat, SerialLength) values ('90000000-0000-0000-0005-000000000001', 'LS005-TR', '托盘绑定单', 'TR', 'yyMMdd', 4);
insert into SYS_CodeRules (ID, Code, Name, Prefix, DateFormat, SerialLength) values ('90000000-0000-0000-0005-000000000002', 'LS005-LA', '标签有效期单', 'LA', 'yyMMdd', 4);

insert into SYS_FuncD values ('LabelScan_Label', 'ReportID', 'R005-Label', '标签报表');
insert into SYS_FuncD values ('LabelScan_Location', 'ReportID', 'R005-Label', '标签报表');
insert into SYS_FuncD values ('LabelScan_Label', 'FormatCode', 'F005-01', '标签格式');
insert into SYS_FuncD values ('LabelScan_InPallet', 'MoveCode', 'PAL', '移动类型');
insert into SYS_FuncD values ('LabelScan_Split', 'MoveCode', 'SPL', '移动类型');
insert into SYS_FuncD values ('LabelScan_Split', 'Setting', 'S', 'S 拆分，C 合并');
insert into SYS_FuncD values ('LabelScan_Split', 'ReportID', 'R005-Label', '标签报表');
insert into SYS_FuncD values ('LabelScan_Split', 'FormatCode', 'F005-01', '标签格式');
insert into SYS_FuncD values ('LabelScan_Merge', 'MoveCode', 'MRG', '移动类型');
insert into SYS_FuncD values ('LabelScan_Merge', 'Setting', 'C', 'S 拆分，C 合并');
insert into SYS_FuncD values ('LabelScan_Merge', 'ReportID', 'R005-Label', '标签报表');
insert into SYS_FuncD values ('LabelScan_Merge', 'FormatCode', 'F005-01', '标签格式');
insert into SYS_FuncD values ('LabelScan_Availability', 'MoveCode', 'LA', '移动类型');
insert into SYS_FuncD values ('LabelScan_OrderScan', 'MoveCode', 'OS', '移动类型');
insert into SYS_FuncD values ('LabelScan_OrderScan', 'ReqType', 'DN', '来源单据类型');
insert into SYS_FuncD values ('LabelScan_OrderScan', 'ReasonIsEnable', 'True', '拒收填写原因');
insert into SYS_FuncD values ('LabelScan_PartValid', 'IsShowConfirm', '1', '错误弹窗确认');
insert into SYS_FuncD values ('LabelScan_PartValid', 'IsValidCustomerLabelAgain', '0', '客户标签可重复验证');
insert into SYS_FuncD values ('LabelScan_PackPrint', 'MoveCode', 'PACK', '移动类型');
insert into SYS_FuncD values ('LabelScan_PackPrint', 'FormatCode', 'F005-01', '标签格式');

insert into SYS_Report values ('R005-Label', 'R005-Label', '标签');
insert into FormatHeader values ('00000000-0005-0009-0000-000000000001', 'F005-01', '005 标签格式', 'Code', 1, 0);
-- The report lines: the report (the function's ReportID) and its SQL, the printer's command type, its data.
insert into FormatDetail values ('00000000-0005-0009-0000-000000000001', 1, 1, '', null, 'Report');
insert into FormatDetail values ('00000000-0005-0009-0000-000000000001', 2, 1, '@Type ZPL', null, 'Report');
insert into FormatDetail values ('00000000-0005-0009-0000-000000000001', 3, 1, '@Data', null, 'Report');
insert into FormatDetail values ('00000000-0005-0009-0000-000000000001', 1, 1, 'BOX ', null, 'Code');
insert into FormatDetail values ('00000000-0005-0009-0000-000000000001', 1, 2, 'Number', '', 'Code');
insert into FormatDetail values ('00000000-0005-0009-0000-000000000001', 2, 2, 'PartCode', '', 'Code');

insert or ignore into SYS_Message values ('OK', 'zh_Hans', '验证通过');
insert or ignore into SYS_Message values ('NotNumber', 'zh_Hans', '单据{0}不存在或已关闭');
insert or ignore into SYS_Message values ('NotLabel', 'zh_Hans', '标签[{1}]不存在');
insert or ignore into SYS_Message values ('LabelNotStock', 'zh_Hans', '标签[{1}]不在库存中');
insert or ignore into SYS_Message values ('LabelScaned', 'zh_Hans', '标签[{1}]已在单据{0}中');
insert or ignore into SYS_Message values ('NoLabelSubmit', 'zh_Hans', '单据{0}没有扫描标签，不能提交');
insert or ignore into SYS_Message values ('NotMoveType', 'zh_Hans', '移动类型不存在');
insert or ignore into SYS_Message values ('PartNotSame', 'zh_Hans', '标签[{1}]与已扫描标签物料不同');
insert or ignore into SYS_Message values ('LotNotSame', 'zh_Hans', '标签[{1}]与已扫描标签批号不同');
insert or ignore into SYS_Message values ('LocNotSame', 'zh_Hans', '标签[{1}]与已扫描标签储位不同');
insert or ignore into SYS_Message values ('QtyNotMatch', 'zh_Hans', '单据{0}拆合数量与标签数量不符');
insert or ignore into SYS_Message values ('LabelInvalid', 'zh_Hans', '内部标签无效或不在本地点库存');
insert or ignore into SYS_Message values ('LabelValided', 'zh_Hans', '内部标签已验证过');
insert or ignore into SYS_Message values ('CustLabelNotFound', 'zh_Hans', '客户标签未登记');
insert or ignore into SYS_Message values ('PartNotMatch', 'zh_Hans', '客户标签与内部标签物料不一致');
insert or ignore into SYS_Message values ('CustLabelValided', 'zh_Hans', '客户标签已验证过');
insert or ignore into SYS_Message values ('CustLabelNotReg', 'zh_Hans', '客户标签{0}未登记');
insert or ignore into SYS_Message values ('NotPID', 'zh_Hans', '检验标签不存在');
insert or ignore into SYS_Message values ('PIDPacked', 'zh_Hans', '检验标签已装箱');
insert or ignore into SYS_Message values ('PackPIDOK', 'zh_Hans', '装箱成功');
insert or ignore into SYS_Message values ('PackPrintOK', 'zh_Hans', '整箱完成，箱标签已打印');
insert or ignore into SYS_Message values ('IsPrint', 'zh_Hans', '箱数量不大于已装数量，确定更改并打印箱标签？');
insert or ignore into SYS_Message values ('SaveSucess', 'zh_Hans', '保存成功');
insert or ignore into SYS_Message values ('NotNull', 'zh_Hans', '不能为空');
insert or ignore into SYS_Message values ('GetDataError', 'zh_Hans', '获取数据出错{0}{1}');
insert or ignore into SYS_Message values ('NotContent', 'zh_Hans', '暂无数据');
insert or ignore into SYS_Word values ('Detail', 'zh_Hans', '明细', null);
insert or ignore into SYS_Word values ('HISTORY', 'zh_Hans', '历史', null);
insert or ignore into SYS_ListBoxDetail values ('InspectPass', '1', '待检', 'zh_Hans', null, 1);
insert or ignore into SYS_ListBoxDetail values ('InspectPass', '2', '合格', 'zh_Hans', null, 2);
insert or ignore into SYS_ListBoxDetail values ('InspectPass', '3', '锁定', 'zh_Hans', null, 3);
insert or ignore into SYS_Setting values ('Default.SiteCode', 'S01');
insert into Code values ('00000000-0005-0008-0000-000000000001', 'SplitMode', 'Mode1', '按SNP拆分', 1, 1, 1);
insert into Code values ('00000000-0005-0008-0000-000000000002', 'SplitMode', 'Mode2', '按箱数拆分', 2, 0, 1);
insert into Code values ('00000000-0005-0008-0000-000000000003', 'OrderReason', 'R005-1', '破损', 1, 1, 1);
insert into Code values ('00000000-0005-0008-0000-000000000004', 'OrderReason', 'R005-2', '数量不符', 2, 0, 1);
insert into Code values ('00000000-0005-0008-0000-000000000005', 'OrderReason', 'R005-9', '其它', 9, 0, 1);

insert into MoveType values ('00000000-0005-0001-0000-000000000001', 'PAL', '托盘绑定');
insert into MoveType values ('00000000-0005-0001-0000-000000000002', 'SPL', '标签拆分');
insert into MoveType values ('00000000-0005-0001-0000-000000000003', 'MRG', '标签合并');
insert into LabelStatus values ('00000000-0005-0002-0000-000000000001', '005-1', '在库', 1);
insert into LabelStatus values ('00000000-0005-0002-0000-000000000002', '005-2', '已出库', 0);
insert into LabelStatus values ('00000000-0005-0002-0000-000000000003', '005-3', '已拆合', 0);
insert into Part (ID, Code, Name, Spec, UM, SNP) values ('00000000-0005-0003-0000-000000000001', 'P005-01', '轴承座', 'ZC-80', 'PCS', 10);
insert into Part (ID, Code, Name, Spec, UM, SNP) values ('00000000-0005-0003-0000-000000000002', 'P005-02', '端盖', 'DG-80', 'PCS', 5);
insert into Part (ID, Code, Name, Spec, UM, SNP) values ('00000000-0005-0003-0000-000000000003', 'P005-03', '传感器', 'CG-1', 'PCS', 2);
insert into Part (ID, Code, Name, Spec, UM, SNP) values ('00000000-0005-0003-0000-000000000004', 'P005-04', '垫片', 'DP-8', 'PCS', 50);
insert into Part (ID, Code, Name, Spec, UM, SNP) values ('00000000-0005-0003-0000-000000000005', 'P005-05', '满页件', 'MY-1', 'PCS', 2);
insert into PartSite (Part_ID, Site_ID, SNP) select ID, '50000000-0000-0000-0000-000000000001', SNP from Part where Code like 'P005-%';
insert into WH values ('00000000-0005-0004-0000-000000000001', 'W005-01', '成品仓', '50000000-0000-0000-0000-000000000001');
insert into WH values ('00000000-0005-0004-0000-000000000002', 'W005-02', '备件仓', '50000000-0000-0000-0000-000000000001');
insert into Loc (ID, Code, Name, Site_ID, WH_ID) values ('00000000-0005-0005-0000-000000000001', 'L005-A1', '成品区A1', '50000000-0000-0000-0000-000000000001', '00000000-0005-0004-0000-000000000001');
insert into Loc (ID, Code, Name, Site_ID, WH_ID) values ('00000000-0005-0005-0000-000000000002', 'L005-A2', '成品区A2', '50000000-0000-0000-0000-000000000001', '00000000-0005-0004-0000-000000000001');
insert into Loc (ID, Code, Name, Site_ID, WH_ID) values ('00000000-0005-0005-0000-000000000004', 'L005-B1', '备件区B1', '50000000-0000-0000-0000-000000000001', '00000000-0005-0004-0000-000000000002');
insert into Loc (ID, Code, Name, Site_ID, PartnerCode) values ('00000000-0005-0005-0000-000000000003', 'C005-01', '客户甲', '50000000-0000-0000-0000-000000000001', 'C005-01');
insert into Partner (ID, Code, Name, PartnerType) values ('00000000-0005-0006-0000-000000000001', 'C005-01', '客户甲', 'Customer');
insert into Pack values ('00000000-0005-0007-0000-000000000001', 'PK005-01', '木托盘', '蓝色', '木质', '标准');
insert into Packlabel values ('00000000-0005-0007-0001-000000000001', 'P005-01', '00000000-0005-0005-0000-000000000001', '00000000-0005-0007-0000-000000000001');
insert into Packlabel values ('00000000-0005-0007-0001-000000000002', 'P005-02', '00000000-0005-0005-0000-000000000002', '00000000-0005-0007-0000-000000000001');
insert into Packlabel values ('00000000-0005-0007-0001-000000000003', 'P005-03', '00000000-0005-0005-0000-000000000002', '00000000-0005-0007-0000-000000000001');
-- Labels: (code, part, qty, lot, location, status, pallet).
insert into Label (ID, Code, Site_ID, Part_ID, Loc_ID, Qty, SNP, Lot, EffDate, Supplier_Code, LabelStatus_ID, Line, LabelSource, CreateUser, CreateDate, UpdateUser, UpdateTime, Packlabel_ID)
    select '00000000-0005-000a-0000-0000000000' || substr(v.c, -2), v.c, '50000000-0000-0000-0000-000000000001', p.ID, l.ID, v.q, p.SNP, v.lot, '2026-12-01', 'V005',
        '00000000-0005-0002-0000-00000000000' || v.s, '1', '生产入库', 'admin', '2026-12-01 08:00:00', 'admin', '2026-12-01 08:00:00', pk.ID
    from (select 'L005-0001' as c, 'P005-01' as p, 10 as q, 'LOT-A' as lot, 'L005-A1' as l, 1 as s, null as pk
        union all select 'L005-0002', 'P005-01', 10, 'LOT-A', 'L005-A1', 1, null union all select 'L005-0003', 'P005-01', 30, 'LOT-A', 'L005-A2', 1, null
        union all select 'L005-0004', 'P005-02', 5, 'LOT-B', 'L005-A2', 1, null union all select 'L005-0005', 'P005-02', 5, 'LOT-B', 'L005-A2', 1, null
        union all select 'L005-0006', 'P005-02', 5, 'LOT-B', 'L005-A2', 1, 'P005-02' union all select 'L005-0007', 'P005-01', 10, 'LOT-A', 'L005-A2', 1, 'P005-02'
        union all select 'L005-0008', 'P005-01', 10, 'LOT-A', 'L005-A2', 1, 'P005-03'
        union all select 'L005-0009', 'P005-01', 10, 'LOT-A', 'L005-A1', 2, null union all select 'L005-0010', 'P005-01', 10, 'LOT-A', 'L005-A1', 1, null
        union all select 'L005-0011', 'P005-02', 5, 'LOT-B', 'L005-A1', 1, null union all select 'L005-0012', 'P005-01', 10, 'LOT-A', 'L005-A2', 1, null
        union all select 'L005-0013', 'P005-01', 10, 'LOT-A', 'L005-A2', 1, null union all select 'L005-0014', 'P005-01', 10, 'LOT-A', 'L005-A2', 1, null
        union all select 'L005-0015', 'P005-02', 5, 'LOT-C', 'L005-B1', 1, null union all select 'L005-0016', 'P005-01', 10, 'LOT-C', 'L005-B1', 1, null
        union all select 'L005-0017', 'P005-04', 50, 'LOT-D', 'L005-B1', 1, null union all select 'L005-0018', 'P005-04', 30, 'LOT-D', 'L005-B1', 1, null
        union all select 'L005-0019', 'P005-01', 10, 'LOT-A', 'L005-A2', 1, null) v
    join Part p on p.Code = v.p join Loc l on l.Code = v.l left join Packlabel pk on pk.Code = v.pk;
-- 仓库标签 pages W005-02 (30 a page): 31 more labels, L005-1001..1031 of P005-03 in L005-B2.
insert into Loc (ID, Code, Name, Site_ID, WH_ID) values ('00000000-0005-0005-0000-000000000005', 'L005-B2', '备件区B2', '50000000-0000-0000-0000-000000000001', '00000000-0005-0004-0000-000000000002');
with recursive n(i) as (select 1 union all select i + 1 from n where i < 31)
insert into Label (ID, Code, Site_ID, Part_ID, Loc_ID, Qty, SNP, Lot, EffDate, Supplier_Code, LabelStatus_ID, Line, LabelSource, CreateUser, CreateDate, UpdateUser, UpdateTime)
    select '00000000-0005-000a-0001-0000000010' || printf('%02d', i), 'L005-10' || printf('%02d', i), '50000000-0000-0000-0000-000000000001',
        '00000000-0005-0003-0000-000000000003', '00000000-0005-0005-0000-000000000005', 1, 2, 'LOT-E', '2026-12-01', 'V005', '00000000-0005-0002-0000-000000000001',
        '1', '生产入库', 'admin', '2026-12-01 08:00:00', 'admin', '2026-12-01 08:00:00' from n;
-- 加载更多 on a full last page: W005-29's location L005-29, pallet P005-29 and part P005-05 hold exactly 30 labels, L005-2901..2930.
insert into WH values ('00000000-0005-0004-0000-000000000029', 'W005-29', '满页仓', '50000000-0000-0000-0000-000000000001');
insert into Loc (ID, Code, Name, Site_ID, WH_ID) values ('00000000-0005-0005-0000-000000000029', 'L005-29', '满页区', '50000000-0000-0000-0000-000000000001', '00000000-0005-0004-0000-000000000029');
insert into Packlabel values ('00000000-0005-0007-0001-000000000029', 'P005-29', '00000000-0005-0005-0000-000000000029', '00000000-0005-0007-0000-000000000001');
with recursive n(i) as (select 1 union all select i + 1 from n where i < 30)
insert into Label (ID, Code, Site_ID, Part_ID, Loc_ID, Qty, SNP, Lot, EffDate, Supplier_Code, LabelStatus_ID, Line, LabelSource, CreateUser, CreateDate, UpdateUser, UpdateTime, Packlabel_ID)
    select '00000000-0005-000a-0029-0000000029' || printf('%02d', i), 'L005-29' || printf('%02d', i), '50000000-0000-0000-0000-000000000001',
        '00000000-0005-0003-0000-000000000005', '00000000-0005-0005-0000-000000000029', 1, 2, 'LOT-F', '2026-12-01', 'V005', '00000000-0005-0002-0000-000000000001',
        '1', '生产入库', 'admin', '2026-12-01 08:00:00', 'admin', '2026-12-01 08:00:00', '00000000-0005-0007-0001-000000000029' from n;
-- L005-0001 came to L005-A1 by a pallet transfer.
insert into TransHeader values ('00000000-0005-000b-0000-000000000001', 'TR2612010001', '00000000-0005-0001-0000-000000000001', '50000000-0000-0000-0000-000000000001',
    '00000000-0005-0005-0000-000000000001', null, null, null, 1, 0, 'admin', '2026-12-01 09:00:00');
insert into TransDetail values ('00000000-0005-000b-0001-000000000001', '00000000-0005-000b-0000-000000000001', '00000000-0005-0003-0000-000000000001',
    '00000000-0005-0005-0000-000000000002', 10, 'LOT-A', '2026-12-01 09:00:00');
insert into TransLabel values ('00000000-0005-000b-0002-000000000001', '00000000-0005-000b-0001-000000000001', '00000000-0005-000a-0000-000000000001', 10, '2026-12-01 09:00:00');

-- Customer C005-01 registered CL005-001 (for P005-01) and CL005-002 (for P005-01) at S01 today.
insert into CustomerLabel values ('00000000-0005-000c-0000-000000000001', 'CL005-001', '50000000-0000-0000-0000-000000000001', '00000000-0005-0006-0000-000000000001', 'P005-01', getdate());
insert into CustomerLabel values ('00000000-0005-000c-0000-000000000002', 'CL005-002', '50000000-0000-0000-0000-000000000001', '00000000-0005-0006-0000-000000000001', 'P005-01', getdate());

-- Inspections of S01's P005-01 (admin and user inspect it).
insert into MDC_PartValid values ('admin', 'S01', 'P005-01', 1);
insert into MDC_PartValid values ('user', 'S01', 'P005-01', 1);
insert into QCS_TraceMaster (ID, LabelID, SiteCode, PartCode, PartName, Lot, IsPass, UpdateUser, UpdateDate) values
    ('00000000-0005-000d-0000-000000000001', 'L005-0001', 'S01', 'P005-01', '轴承座', 'LOT-A', '0', 'admin', '2026-12-01 10:00:00'),
    ('00000000-0005-000d-0000-000000000002', 'L005-0002', 'S01', 'P005-01', '轴承座', 'LOT-A', '0', 'admin', '2026-12-01 10:00:00');
insert into QCS_InspectMaster (ID, TraceMasterID, Number, IsPass, Status, CompanyCode, PartCode, Version, Lot, LabelID, InspectQty, LATQty, CreateUser, CreateDate, UpdateUser, UpdateDate)
    select '00000000-0005-000e-0000-00000000000' || substr(ID, -1), ID, 'QC005-00' || substr(ID, -1), '0', 'Open', 'S01', PartCode, 'A', Lot, LabelID, 10, 0,
        'admin', '2026-12-01 10:00:00', 'admin', '2026-12-01 10:00:00' from QCS_TraceMaster where ID like '00000000-0005-000d-%';
insert into QCS_InspectDetail (ID, IsPass) select ID, '0' from QCS_InspectMaster where ID like '00000000-0005-000e-%';

-- Availability: WL005-001 may be registered.
insert into WMS_Label values ('WL005-001', 'S01', 'L005-A1', 'P005-01', '轴承座', 'LOT-A', 10, 'Open', 'admin', '2026-12-01 08:00:00', 'admin', '2026-12-01 08:00:00');

-- Source documents (送货单) of S01.
insert or ignore into OrderType values ('DN', '送货单');
insert into OrderHeader (ID, Number, OrderType_Code, Site_ID, OrderDate, CreateUser, CreateDate) values
    ('00000000-0005-000f-0000-000000000001', 'DN005-001', 'DN', '50000000-0000-0000-0000-000000000001', '2026-12-01', 'admin', '2026-12-01 08:00:00'),
    ('00000000-0005-000f-0000-000000000002', 'DN005-002', 'DN', '50000000-0000-0000-0000-000000000001', '2026-12-01', 'admin', '2026-12-01 08:00:00');

-- Inspected pieces of work order WO005-001 (part P005-03, 2 a box) to pack.
insert into WMS_PID (PID, ExecutiveOrderNumber, SiteCode, PartCode) values ('PID005-01', 'WO005-001', 'S01', 'P005-03'), ('PID005-02', 'WO005-001', 'S01', 'P005-03'),
    ('PID005-03', 'WO005-001', 'S01', 'P005-03'), ('PID005-04', 'WO005-001', 'S01', 'P005-03');
update Label set Number = 'TR2612010001', FuncType = 'PAL' where Code = 'L005-0001';
