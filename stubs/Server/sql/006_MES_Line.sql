-- 006 MES, the production-line mode: line PL006-01 at S01, the account line006 (password user123, as user's; the 生产执行
-- screens) on that line with no work station, and executive order EO006-301 planned on the line with its tickets WO006-301, WO006-302
-- (registered, no station; process type Packing, no station's). (The account's ID sorts before the other accounts'.)
insert into MDC_ProduceLine values ('00000000-0000-0000-0006-000000003001', 'PL006-01', '总装一线', 'S01', 0);
insert into SYS_Users (ID, Code, Name, Password, Remark, IsEnable) values ('9f000000-0000-0000-0006-000000000301', 'line006', '产线操作员', 'RRvM1pMwIaU=', 'MES', 1);
insert into SYS_UserDomain values ('9f000000-0000-0000-0006-000000000301', 'd0000000-0000-0000-0000-000000000001');
insert into SYS_UserCompany values ('9f000000-0000-0000-0006-000000000301', 'c0000000-0000-0000-0000-000000000001', 1);
insert into SYS_UserSite values ('9f000000-0000-0000-0006-000000000301', '50000000-0000-0000-0000-000000000001', 1);
insert into SYS_UserMenu select '9f000000-0000-0000-0006-000000000301', ID from SYS_Menu where Menu_Code = 'MES' or Menu_Code like 'MES.%';
insert into SYS_UserSetting values ('line006', 'Default.ProduceLine', 'PL006-01');
insert into SYS_UserSetting values ('line006', 'ProduceLine', 'PL006-01');
insert into SYS_UserSetting values ('line006', 'Default.SiteCode', 'S01');
insert into SYS_UserSetting values ('line006', 'SiteCode', 'S01');

insert into MES_ExecutiveOrder (ID, Number, PartCode, Qty, ExecutiveOrderStatus, SiteCode, PlanProduceLineCode, BeginDate, EndDate, CreateUser, CreateDate)
    values ('00000000-0000-0000-0006-000000003011', 'EO006-301', 'P006-02', 40, 'Register', 'S01', 'PL006-01', '2026-11-25 08:00:00', '2026-12-30 18:00:00',
        'admin', '2026-11-25 08:00:00');
insert into MES_ExecutiveOrderRouting (ID, MID, ProcessStep, ProcessStepCode, ProcessStepName, ProcessType, IsProcessCheck, ReportWorkMethod)
    values ('00000000-0000-0000-0006-000000003021', '00000000-0000-0000-0006-000000003011', 10, 'OP310', '总装', 'Packing', 0, 'Manual');
insert into MES_ScatterOrder (ID, Number, ExecutiveOrderID, ProcessStep, PartCode, Qty, ScatterOrderStatus, OrderDate, CreateUser, CreateDate)
    values ('00000000-0000-0000-0006-000000003031', 'WO006-301', '00000000-0000-0000-0006-000000003011', 10, 'P006-02', 20, 'Register', '2026-11-25 08:00:00',
        'admin', '2026-11-25 08:00:00'),
    ('00000000-0000-0000-0006-000000003032', 'WO006-302', '00000000-0000-0000-0006-000000003011', 10, 'P006-02', 20, 'Register', '2026-11-25 08:00:00',
        'admin', '2026-11-25 08:00:00');
