-- 008 Order: the menu screens and their settings, order statuses and reasons, and seed data of site S01: parts P008-01 (a product)
-- and P008-02/03 (its materials), label L008-0001 of P008-03, locations L008-A1/A2 (storage), L008-X1 (line side, JCXB) and L008-B1
-- (a bin of planning group PG008-1, served by L008-X1), work order WO008-001 (picked by PT008-001) and WO008-002 (not picked),
-- stock adjustments BLTZ008-001 (with two lines) to -011 and the closed BLTZ008-099, damage report BSSQ008-001 bound to L008-A1.
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000801', 'Order_BLTZ', '报料调整', 'Order.BLTZ', null, 'FrmOrderHeaderBLTZList', 'e0000000-0000-0000-0000-000000000008', 'f0000000-0000-0000-0001-000000000801', '90000000-0000-0000-0008-000000000001', null, 'order', 0, 801, null, null, 'b0000000-0000-0000-0000-000000000008');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000802', 'Order_BSSQ', '报损申请', 'Order.BSSQ', null, 'FrmOrderHeaderBSSQList', 'e0000000-0000-0000-0000-000000000008', 'f0000000-0000-0000-0001-000000000802', '90000000-0000-0000-0008-000000000002', null, 'order', 0, 802, null, null, 'b0000000-0000-0000-0000-000000000008');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000803', 'Order_OrderLoc', '单据储位绑定', 'Order.OrderLoc', null, 'FrmOrderLoc', 'e0000000-0000-0000-0000-000000000008', 'f0000000-0000-0000-0001-000000000803', null, null, 'order', 0, 803, null, null, 'b0000000-0000-0000-0000-000000000008');
insert into SYS_CodeRules (ID, Code, Name, Prefix, DateFormat, SerialLength) values ('90000000-0000-0000-0008-000000000001', 'OR008-BL', '报料调整单', 'BL', 'yyMMdd', 4);
insert into SYS_CodeRules (ID, Code, Name, Prefix, DateFormat, SerialLength) values ('90000000-0000-0000-0008-000000000002', 'OR008-BS', '报损申请单', 'BS', 'yyMMdd', 4);

insert into SYS_FuncD values ('Order_BLTZ', 'Setting', 'BLTZ', '单据类型');
insert into SYS_FuncD values ('Order_BLTZ', 'ReqType', 'WO', '来源单据类型');
insert into SYS_FuncD values ('Order_BLTZ', 'ValidREF', '1', '1 须有来源单据，0 不限来源与物料');
insert into SYS_FuncD values ('Order_BLTZ', 'ReasonCode', 'BLTZReason', '明细原因代码组');
insert into SYS_FuncD values ('Order_BLTZ', 'HeaderReasonCode', 'BLTZHeaderReason', '单头原因代码组');
insert into SYS_FuncD values ('Order_BSSQ', 'Setting', 'BSSQ', '单据类型');
insert into SYS_FuncD values ('Order_BSSQ', 'ReqType', 'WO', '来源单据类型');
insert into SYS_FuncD values ('Order_OrderLoc', 'ReqType', 'BSSQ', '单据类型');
insert into SYS_FuncD values ('Order_OrderLoc', 'LocIsVisiabled', '1', '扫描单据后绑定库位');
insert or ignore into SYS_Setting values ('IsOrderHeaderClosed', '1');

insert or ignore into SYS_Message values ('NotContext', 'zh_Hans', '暂时没有数据');
insert or ignore into SYS_Message values ('Detail', 'zh_Hans', '明细');
insert or ignore into SYS_Word values ('Detail', 'zh_Hans', '明细', null);
insert or ignore into SYS_ListBoxDetail values ('OrderStatus', 'Save', '保存', 'zh_Hans', null, 1);
insert or ignore into SYS_ListBoxDetail values ('OrderStatus', 'Released', '已发布', 'zh_Hans', null, 2);
insert or ignore into SYS_ListBoxDetail values ('OrderStatus', 'Close', '关闭', 'zh_Hans', null, 3);
insert or ignore into SYS_ListBoxDetail values ('BLTZReason', 'R008-01', '来料不良', 'zh_Hans', null, 1);
insert or ignore into SYS_ListBoxDetail values ('BLTZReason', 'R008-02', '超领退回', 'zh_Hans', null, 2);
insert or ignore into SYS_ListBoxDetail values ('BLTZHeaderReason', 'H008-01', '生产报料', 'zh_Hans', null, 1);
insert or ignore into SYS_ListBoxDetail values ('BLTZHeaderReason', 'H008-02', '生产退料', 'zh_Hans', null, 2);
insert into Code values ('00000000-0008-0001-0000-000000000001', 'OrderStatus', 'Save', '保存', 1, 1, 1);
insert into Code values ('00000000-0008-0001-0000-000000000002', 'OrderStatus', 'Released', '已发布', 2, 0, 1);
insert into Code values ('00000000-0008-0001-0000-000000000003', 'OrderStatus', 'Close', '关闭', 3, 0, 1);
insert into Code values ('00000000-0008-0001-0000-000000000004', 'BLTZReason', 'R008-01', '来料不良', 1, 1, 1);
insert into Code values ('00000000-0008-0001-0000-000000000005', 'BLTZReason', 'R008-02', '超领退回', 2, 0, 1);
insert into Code values ('00000000-0008-0001-0000-000000000006', 'BLTZHeaderReason', 'H008-01', '生产报料', 1, 1, 1);
insert into Code values ('00000000-0008-0001-0000-000000000007', 'BLTZHeaderReason', 'H008-02', '生产退料', 2, 0, 1);

insert or ignore into OrderType values ('WO', '工单'), ('PT+', '领料单'), ('BLTZ', '报料调整'), ('BSSQ', '报损申请');
insert into Part (ID, Code, Name, UM) values ('00000000-0008-0002-0000-000000000001', 'P008-01', '控制器', 'PCS'),
    ('00000000-0008-0002-0000-000000000002', 'P008-02', '电路板', 'PCS'), ('00000000-0008-0002-0000-000000000003', 'P008-03', '螺丝', 'PCS');
insert into LabelStatus values ('00000000-0008-0003-0000-000000000001', '008-1', '在库', 1);
insert into Label (ID, Code, Site_ID, Part_ID, Qty, LabelStatus_ID) values
    ('00000000-0008-0004-0000-000000000001', 'L008-0001', '50000000-0000-0000-0000-000000000001', '00000000-0008-0002-0000-000000000003', 100, '00000000-0008-0003-0000-000000000001');
insert into Loc (ID, Code, Name, Site_ID, LocType_Code) values ('00000000-0008-0005-0000-000000000001', 'L008-A1', '货架A1', '50000000-0000-0000-0000-000000000001', 'KW'),
    ('00000000-0008-0005-0000-000000000002', 'L008-A2', '货架A2', '50000000-0000-0000-0000-000000000001', 'KW'),
    ('00000000-0008-0005-0000-000000000003', 'L008-X1', '一线线边仓', '50000000-0000-0000-0000-000000000001', 'JCXB'),
    ('00000000-0008-0005-0000-000000000004', 'L008-B1', '一线工位', '50000000-0000-0000-0000-000000000001', 'KW');
insert into PlanGroup values ('00000000-0008-0006-0000-000000000001', 'PG008-1', '50000000-0000-0000-0000-000000000001', '00000000-0008-0005-0000-000000000003');
insert into PlanGroupBin values ('00000000-0008-0006-0000-000000000001', '00000000-0008-0005-0000-000000000004');

insert into OrderHeader (ID, Number, OrderType_Code, Site_ID, Loc_ID, ProductionLine_Code, ProductionLine_Name, Status, OrderDate, ReqDate, DueDate) values
    ('00000000-0008-0007-0000-000000000001', 'WO008-001', 'WO', '50000000-0000-0000-0000-000000000001', '00000000-0008-0005-0000-000000000004', 'PL008-1', '一线', 'Released', getdate(), getdate(), getdate()),
    ('00000000-0008-0007-0000-000000000002', 'WO008-002', 'WO', '50000000-0000-0000-0000-000000000001', '00000000-0008-0005-0000-000000000004', 'PL008-1', '一线', 'Released', getdate(), getdate(), getdate()),
    ('00000000-0008-0007-0000-000000000003', 'PT008-001', 'PT+', '50000000-0000-0000-0000-000000000001', null, null, null, 'Released', getdate(), getdate(), getdate());
insert into OrderDetail (ID, OrderHeader_ID, Line, Seq, Part_ID, Qty, UM, Type, DueDate, ReqDate) values
    ('00000000-0008-0008-0000-000000000001', '00000000-0008-0007-0000-000000000001', 1, 1, '00000000-0008-0002-0000-000000000001', 100, 'PCS', 'WO', getdate(), getdate()),
    ('00000000-0008-0008-0000-000000000002', '00000000-0008-0007-0000-000000000001', 2, 2, '00000000-0008-0002-0000-000000000002', 100, 'PCS', 'WB', getdate(), getdate()),
    ('00000000-0008-0008-0000-000000000003', '00000000-0008-0007-0000-000000000001', 3, 3, '00000000-0008-0002-0000-000000000003', 400, 'PCS', 'WB', getdate(), getdate()),
    ('00000000-0008-0008-0000-000000000004', '00000000-0008-0007-0000-000000000002', 1, 1, '00000000-0008-0002-0000-000000000001', 50, 'PCS', 'WO', getdate(), getdate());
insert into PKHeader values ('00000000-0008-0009-0000-000000000001', '00000000-0008-0007-0000-000000000003');
insert into PKDetail values ('00000000-0008-0009-0000-000000000002', '00000000-0008-0009-0000-000000000001', '00000000-0008-0008-0000-000000000002', 100),
    ('00000000-0008-0009-0000-000000000003', '00000000-0008-0009-0000-000000000001', '00000000-0008-0008-0000-000000000003', 400);

insert into OrderHeader (ID, Number, OrderType_ID, Site_ID, LinkOrder_ID, Loc_ID, Status, Remark, OrderDate, ReqDate, DueDate, EffDate, ExpDate, UpdateUser) values
    ('00000000-0008-0007-0000-000000000011', 'BLTZ008-001', 'BLTZ', '50000000-0000-0000-0000-000000000001', '00000000-0008-0007-0000-000000000001',
        '00000000-0008-0005-0000-000000000003', 'Released', '首批报料', getdate(), getdate(), getdate(), getdate(), getdate(), 'admin'),
    ('00000000-0008-0007-0000-000000000012', 'BSSQ008-001', 'BSSQ', '50000000-0000-0000-0000-000000000001', null,
        '00000000-0008-0005-0000-000000000001', 'Save', '包装破损', getdate(), getdate(), getdate(), getdate(), getdate(), 'admin');
-- Ten more open stock adjustments (a second page of the list) and a closed one.
with recursive n(i) as (select 2 union all select i + 1 from n where i < 12)
insert into OrderHeader (ID, Number, OrderType_ID, Site_ID, Status, OrderDate, ReqDate, DueDate, IsClose)
    select printf('00000000-0008-0007-0001-%012d', i), case when i = 12 then 'BLTZ008-099' else printf('BLTZ008-%03d', i) end, 'BLTZ',
        '50000000-0000-0000-0000-000000000001', 'Save', getdate(), getdate(), getdate(), i = 12 from n;
insert into OTHeader values ('00000000-0008-0010-0000-000000000001', '00000000-0008-0007-0000-000000000011', 'H008-01', '', 1, getdate(), 'admin');
insert into OrderDetail (ID, OrderHeader_ID, Line, Seq, Part_ID, Qty, UM, Type, Remark, DueDate, ReqDate) values
    ('00000000-0008-0008-0000-000000000011', '00000000-0008-0007-0000-000000000011', 1, 2, '00000000-0008-0002-0000-000000000002', 5, 'PCS', 'R008-01', '', getdate(), getdate()),
    ('00000000-0008-0008-0000-000000000012', '00000000-0008-0007-0000-000000000011', 2, 3, '00000000-0008-0002-0000-000000000003', 10, 'PCS', 'R008-01', '', getdate(), getdate());
insert into OrderLoc values ('00000000-0008-0011-0000-000000000001', '00000000-0008-0007-0000-000000000012', '00000000-0008-0005-0000-000000000001', 'L008-A1', 1, 'admin', getdate());
