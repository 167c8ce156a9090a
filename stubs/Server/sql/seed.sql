-- Stands in for the product's base data: profiles, one domain/company/site, two accounts, menus, plug-ins, settings, texts, icons, banners.
-- Accounts (Code / Password): admin / admin123 (every menu), user / user123 (every menu but the SYS part), disabled / disabled123 (IsEnable = 0).
-- Passwords as the client's Cryptography.Encrypt(password, serverPWD) makes them, with its key '<server-password>'.

insert into SYS_Profile values ('JALRANO', 'JALRANO 测试环境');

insert into SYS_Domain values ('d0000000-0000-0000-0000-000000000001', 'JALRANO', 'JALRANO 集团');
insert into SYS_Company values ('c0000000-0000-0000-0000-000000000001', 'C01', 'JALRANO 制造有限公司', 'd0000000-0000-0000-0000-000000000001');
insert into SYS_Site values ('50000000-0000-0000-0000-000000000001', 'S01', '一厂', 'c0000000-0000-0000-0000-000000000001');
insert into SYS_Site values ('50000000-0000-0000-0000-000000000002', 'S02', '二厂', 'c0000000-0000-0000-0000-000000000001');

insert into SYS_Users values ('a0000000-0000-0000-0000-000000000001', 'admin', '系统管理员', 'UBjmwQrRC3MCYIgNOrxIQg==', 'Administrator', 1);
insert into SYS_Users values ('a0000000-0000-0000-0000-000000000002', 'user', '操作员', 'RRvM1pMwIaU=', 'Operator', 1);
insert into SYS_Users values ('a0000000-0000-0000-0000-000000000003', 'disabled', '停用账号', '80Jx6wzFDh2aRkKoNhQq0Q==', 'Disabled account', 0);
insert into SYS_UserDomain select ID, 'd0000000-0000-0000-0000-000000000001' from SYS_Users;
insert into SYS_UserCompany select ID, 'c0000000-0000-0000-0000-000000000001', 1 from SYS_Users;
insert into SYS_UserSite select ID, '50000000-0000-0000-0000-000000000001', 1 from SYS_Users;
insert into SYS_UserSite values ('a0000000-0000-0000-0000-000000000001', '50000000-0000-0000-0000-000000000002', 0);

insert into SYS_Setting values ('Default.Language', 'zh_Hans');
insert into SYS_Setting values ('Default.ComActionScanner', 'com.android.server.scannerservice.broadcast');
insert into SYS_Setting values ('ALSMS.SignName', 'JALRANO');
insert into SYS_Setting values ('ALSMS.TemplateCode_PWD', 'SMS_PWD');

insert into SYS_Plugin values ('b0000000-0000-0000-0000-000000000003', 'LabelCnt', '标签盘点', 'JALRANO.LabelCnt');
insert into SYS_Plugin values ('b0000000-0000-0000-0000-000000000004', 'LabelPrint', '标签打印', 'JALRANO.LabelPrint');
insert into SYS_Plugin values ('b0000000-0000-0000-0000-000000000005', 'LabelScan', '标签扫描', 'JALRANO.LabelScan');
insert into SYS_Plugin values ('b0000000-0000-0000-0000-000000000006', 'MES', '生产执行', 'JALRANO.MES');
insert into SYS_Plugin values ('b0000000-0000-0000-0000-000000000007', 'MRO', '设备维修', 'JALRANO.MRO');
insert into SYS_Plugin values ('b0000000-0000-0000-0000-000000000008', 'Order', '单据', 'JALRANO.Order');
insert into SYS_Plugin values ('b0000000-0000-0000-0000-000000000009', 'PGM', '工程管理', 'JALRANO.PGM');
insert into SYS_Plugin values ('b0000000-0000-0000-0000-000000000010', 'SYS', '系统', 'JALRANO.SYS');
insert into SYS_Plugin values ('b0000000-0000-0000-0000-000000000011', 'Utility', '公共', 'JALRANO.Utility');
insert into SYS_Plugin values ('b0000000-0000-0000-0000-000000000012', 'WMS', '仓库管理', 'JALRANO.WMS');
insert into SYS_Plugin values ('b0000000-0000-0000-0000-000000000013', 'PluginLib', '插件公共库', 'JALRANO.PluginLib');

-- Tiles: one per part (a sub-menu: Object_ID null). Columns: ID, Func_ID, Menu_Name, Menu_Code, Menu_Remark, Object_Item, Upper_ID,
-- Object_ID, CodeRules_ID, Images_ID, Images_Code, IsDialog, Sort, EditPlugin_ID, Object_EditItem, Plugin_ID.
insert into SYS_Menu values ('e0000000-0000-0000-0000-000000000003', null, '标签盘点', 'LabelCnt', null, null, null, null, null, null, 'labelcnt', 0, 30, null, null, null);
insert into SYS_Menu values ('e0000000-0000-0000-0000-000000000004', null, '标签打印', 'LabelPrint', null, null, null, null, null, null, 'labelprint', 0, 40, null, null, null);
insert into SYS_Menu values ('e0000000-0000-0000-0000-000000000005', null, '标签扫描', 'LabelScan', null, null, null, null, null, null, 'labelscan', 0, 50, null, null, null);
insert into SYS_Menu values ('e0000000-0000-0000-0000-000000000006', null, '生产执行', 'MES', null, null, null, null, null, null, 'mes', 0, 60, null, null, null);
insert into SYS_Menu values ('e0000000-0000-0000-0000-000000000007', null, '设备维修', 'MRO', null, null, null, null, null, null, 'mro', 0, 70, null, null, null);
insert into SYS_Menu values ('e0000000-0000-0000-0000-000000000008', null, '单据', 'Order', null, null, null, null, null, null, 'order', 0, 80, null, null, null);
insert into SYS_Menu values ('e0000000-0000-0000-0000-000000000009', null, '工程管理', 'PGM', null, null, null, null, null, null, 'pgm', 0, 90, null, null, null);
insert into SYS_Menu values ('e0000000-0000-0000-0000-000000000010', null, '系统', 'SYS', null, null, null, null, null, null, 'sys', 0, 100, null, null, null);
insert into SYS_Menu values ('e0000000-0000-0000-0000-000000000011', null, '公共', 'Utility', null, null, null, null, null, null, 'utility', 0, 110, null, null, null);
insert into SYS_Menu values ('e0000000-0000-0000-0000-000000000012', null, '仓库管理', 'WMS', null, null, null, null, null, null, 'wms', 0, 120, null, null, null);
-- Screens: Object_Item = the page class (with a UserMenu constructor) in the namespace of Plugin_ID.
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000901', 'PGM_PHD', '配货单', 'PGM.PHDMaster', null, 'FrmPHDMaster', 'e0000000-0000-0000-0000-000000000009', 'f0000000-0000-0000-0001-000000000901', null, null, 'phd', 0, 901, null, null, 'b0000000-0000-0000-0000-000000000009');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000001001', 'SYS_RegisterUser', '注册用户', 'SYS.RegisterUserList', null, 'FrmRegisterUserList', 'e0000000-0000-0000-0000-000000000010', 'f0000000-0000-0000-0001-000000001001', null, null, 'reguser', 0, 1001, null, null, 'b0000000-0000-0000-0000-000000000010');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000000301', 'LabelCnt_Set', '盘点', 'LabelCnt.CntSet', null, 'FrmCntSet', 'e0000000-0000-0000-0000-000000000003', 'f0000000-0000-0000-0001-000000000301', null, null, 'cntset', 0, 301, null, null, 'b0000000-0000-0000-0000-000000000003');
insert into SYS_Menu values ('e0000000-0000-0000-0001-000000001101', 'Utility_Dashboard', '看板', 'Utility.Dashboard', null, 'frmdashboardview', 'e0000000-0000-0000-0000-000000000011', 'f0000000-0000-0000-0001-000000001101', null, null, 'dashboard', 0, 1101, null, null, 'b0000000-0000-0000-0000-000000000011');

insert into SYS_MenuWord values ('e0000000-0000-0000-0001-000000001101', 'en', 'Dashboard');
insert into SYS_UserFavored values ('a0000000-0000-0000-0000-000000000001', 'e0000000-0000-0000-0001-000000001101', 1);

insert into SYS_CodeRules (ID, Code, Name, Prefix, DateFormat, SerialLength) values ('90000000-0000-0000-0000-000000000001', 'LabelNo', '标签号', 'L', 'yyMMdd', 4);

insert into SYS_Message values ('more', 'zh_Hans', '更多');
insert into SYS_Message values ('About', 'zh_Hans', '关于');
insert into SYS_Message values ('about', 'zh_Hans', '关于');
insert into SYS_Message values ('RecordCount', 'zh_Hans', '记录数');
insert into SYS_Message values ('NotPlugIn', 'zh_Hans', '插件未加载');
insert into SYS_Message values ('NotClass', 'zh_Hans', '找不到页面类');
insert into SYS_Message values ('NotForm', 'zh_Hans', '无法创建页面');
insert into SYS_Message values ('NotMainForm', 'zh_Hans', '找不到主页面');
insert into SYS_Message values ('NotLogin', 'zh_Hans', '登录已失效，请重新登录');
insert into SYS_Message values ('Cancel', 'zh_Hans', '已取消');
insert into SYS_Message values ('Error', 'zh_Hans', '错误');
insert into SYS_Message values ('alldata', 'zh_Hans', '全部');
insert into SYS_Message values ('more', 'en', 'More');
insert into SYS_Message values ('About', 'en', 'About');

insert into SYS_Word values ('Save', 'zh_Hans', '保存', null);
insert into SYS_Word values ('Cancel', 'zh_Hans', '取消', null);
insert into SYS_Word values ('Query', 'zh_Hans', '查询', null);

insert into SYS_ListBoxDetail values ('LabelStatus', 'Open', '在库', 'zh_Hans', 'Stock', 1);
insert into SYS_ListBoxDetail values ('LabelStatus', 'Close', '已出库', 'zh_Hans', 'Out', 2);
insert into SYS_ListBoxDetail values ('YesNo', '1', '是', 'zh_Hans', null, 1);
insert into SYS_ListBoxDetail values ('YesNo', '0', '否', 'zh_Hans', null, 2);

insert into SYS_Printer values ('Printer1');
insert into SYS_Printer values ('Printer2');

-- Icons: 32x32 PNGs (base64) with the MD5 of their bytes.
insert into SYS_Images values ('00000000-0000-0000-0000-000000001000', 'more', 'iVBORw0KGgoAAAANSUhEUgAAACAAAAAgCAIAAAD8GO2jAAAANUlEQVR42mOIwgGm4QCkqmcYtWDUgiFgAbUMwqV+1IJRC4aCBaNFxagFoxaM1gejFoxaAAQAC8SgTJg74jAAAAAASUVORK5CYII=', '1d9d0cb5b2ca2b1fccce3864b177bb15');
insert into SYS_Images values ('00000000-0000-0000-0000-000000001001', 'about', 'iVBORw0KGgoAAAANSUhEUgAAACAAAAAgCAIAAAD8GO2jAAAAOklEQVR42mOQqziBFUVt+Y8VkaqeYdSCUQuGgAXUMgiX+lELRi0YChaMFhWjFoxaMFofjFowagEQAQA7v9ZbPDY+1wAAAABJRU5ErkJggg==', 'cc92249ef5a5b3d96a2ba065cc615d7f');
insert into SYS_Images values ('00000000-0000-0000-0000-000000001002', 'scanlable', 'iVBORw0KGgoAAAANSUhEUgAAACAAAAAgCAIAAAD8GO2jAAAAOUlEQVR42mMQWRCAFQXc6cGKSFXPMGrBqAVDwAJqGYRL/agFoxYMBQtGi4pRC0YtGK0PRi0YtQCIAI14eEzp4HaIAAAAAElFTkSuQmCC', 'a05e66dbce17026aef9426e01fb6d93d');
insert into SYS_Images values ('00000000-0000-0000-0000-000000001003', 'check', 'iVBORw0KGgoAAAANSUhEUgAAACAAAAAgCAIAAAD8GO2jAAAAOUlEQVR42mPQWGWDFaU8q8CKSFXPMGrBqAVDwAJqGYRL/agFoxYMBQtGi4pRC0YtGK0PRi0YtQCIALu1oEzdjH3QAAAAAElFTkSuQmCC', '84eda79bf463fe91a2b4a395ce5db8a7');
insert into SYS_Images values ('00000000-0000-0000-0000-000000001004', 'lock', 'iVBORw0KGgoAAAANSUhEUgAAACAAAAAgCAIAAAD8GO2jAAAAOklEQVR42mM4MU0EK/p/KQArIlU9w6gFoxYMAQuoZRAu9aMWjFowFCwYLSpGLRi1YLQ+GLVg1AIgAgC8dSZqEAkSbAAAAABJRU5ErkJggg==', 'e1159fda1a757ff0ab26b0c1f9313d66');
insert into SYS_Images values ('00000000-0000-0000-0000-000000001005', 'alldata', 'iVBORw0KGgoAAAANSUhEUgAAACAAAAAgCAIAAAD8GO2jAAAAOklEQVR42mNIsVmAFS2ouIMVkaqeYdSCUQuGgAXUMgiX+lELRi0YChaMFhWjFoxaMFofjFowagEQAQDiuWhbxNjUMQAAAABJRU5ErkJggg==', '0e2d503e3bcafed51a7405e7aa35bb27');
insert into SYS_Images values ('00000000-0000-0000-0000-000000001006', 'choose', 'iVBORw0KGgoAAAANSUhEUgAAACAAAAAgCAIAAAD8GO2jAAAAOUlEQVR42mNgmDYNK7K5dAkrIln9qAWjFgwBC6hmEA71oxaMWjAULBgtKkYtGLVgtD4YtWDUAiACAF4/GFvQgfJoAAAAAElFTkSuQmCC', '036e99ff4556117f3e89aca56a8da4fc');
insert into SYS_Images values ('00000000-0000-0000-0000-000000001007', 'new', 'iVBORw0KGgoAAAANSUhEUgAAACAAAAAgCAIAAAD8GO2jAAAAOUlEQVR42mO4E6CBFf3vScGKSFXPMGrBqAVDwAJqGYRL/agFoxYMBQtGi4pRC0YtGK0PRi0YtQCIAFufhlvr367SAAAAAElFTkSuQmCC', '2382bc1e1418923cd9bbf07e9bf21be8');
insert into SYS_Images values ('00000000-0000-0000-0000-000000001008', 'labelcnt', 'iVBORw0KGgoAAAANSUhEUgAAACAAAAAgCAIAAAD8GO2jAAAAOUlEQVR42mM4oaGBFf1PScGKSFXPMGrBqAVDwAJqGYRL/agFoxYMBQtGi4pRC0YtGK0PRi0YtQCIAGyMvkzKpVUdAAAAAElFTkSuQmCC', '9d129b23b57bc12b94293d109e0b15c1');
insert into SYS_Images values ('00000000-0000-0000-0000-000000001009', 'labelprint', 'iVBORw0KGgoAAAANSUhEUgAAACAAAAAgCAIAAAD8GO2jAAAAOUlEQVR42mPQ0DiBFaWk/MeKSFXPMGrBqAVDwAJqGYRL/agFoxYMBQtGi4pRC0YtGK0PRi0YtQCIAIBBvkxiY2vJAAAAAElFTkSuQmCC', '139eac28fade0a7ce0aa653d6a90a5e4');
insert into SYS_Images values ('00000000-0000-0000-0000-00000000100a', 'labelscan', 'iVBORw0KGgoAAAANSUhEUgAAACAAAAAgCAIAAAD8GO2jAAAAOUlEQVR42mPQ6NHAilJOpGBFpKpnGLVg1IIhYAG1DMKlftSCUQuGggWjRcWoBaMWjNYHoxaMWgBEAESx2D127bk6AAAAAElFTkSuQmCC', '8d30b31b51ea3fd6de7ca856dbd3f4e2');
insert into SYS_Images values ('00000000-0000-0000-0000-00000000100b', 'mes', 'iVBORw0KGgoAAAANSUhEUgAAACAAAAAgCAIAAAD8GO2jAAAAOUlEQVR42mNYEMCAFd3pscGKSFXPMGrBqAVDwAJqGYRL/agFoxYMBQtGi4pRC0YtGK0PRi0YtQCIAOE6KExhknsyAAAAAElFTkSuQmCC', '3a6d34beb4862874f79bd0a1fc989150');
insert into SYS_Images values ('00000000-0000-0000-0000-00000000100c', 'mro', 'iVBORw0KGgoAAAANSUhEUgAAACAAAAAgCAIAAAD8GO2jAAAAOUlEQVR42mOoqGDAirZsscGKSFXPMGrBqAVDwAJqGYRL/agFoxYMBQtGi4pRC0YtGK0PRi0YtQCIAEE6KEy4flKeAAAAAElFTkSuQmCC', 'f3e906feecabd683080c0af853aca1c0');
insert into SYS_Images values ('00000000-0000-0000-0000-00000000100d', 'order', 'iVBORw0KGgoAAAANSUhEUgAAACAAAAAgCAIAAAD8GO2jAAAAOUlEQVR42mNgqFiAFdlsuYMVkax+1IJRC4aABVQzCIf6UQtGLRgKFowWFaMWjFowWh+MWjBqARABABnUyEy8xOp1AAAAAElFTkSuQmCC', 'f580933623878a91a4748278e9798941');
insert into SYS_Images values ('00000000-0000-0000-0000-00000000100e', 'pgm', 'iVBORw0KGgoAAAANSUhEUgAAACAAAAAgCAIAAAD8GO2jAAAAOUlEQVR42mPoYejBik7YnMCKSFXPMGrBqAVDwAJqGYRL/agFoxYMBQtGi4pRC0YtGK0PRi0YtQCIAJnyyExORAiUAAAAAElFTkSuQmCC', 'd29f645361ccc7a3d5449f2d4e3cd23f');
insert into SYS_Images values ('00000000-0000-0000-0000-00000000100f', 'sys', 'iVBORw0KGgoAAAANSUhEUgAAACAAAAAgCAIAAAD8GO2jAAAANUlEQVR42mOwwQEqcABS1TOMWjBqwRCwgFoG4VI/asGoBUPBgtGiYtSCUQtG64NRC0YtAAIAC9s4PRbgBpkAAAAASUVORK5CYII=', '11387f93d61714386bba25442488cee1');
insert into SYS_Images values ('00000000-0000-0000-0000-000000001010', 'utility', 'iVBORw0KGgoAAAANSUhEUgAAACAAAAAgCAIAAAD8GO2jAAAAOElEQVR42mNgSLHBimwWVGBFJKsftWDUgiFgAdUMwqF+1IJRC4aCBaNFxagFoxaM1gejFoxaAEQA/1LoLvmpMaQAAAAASUVORK5CYII=', '42ed7b3a9a1dee32c5308373daac97a1');
insert into SYS_Images values ('00000000-0000-0000-0000-000000001011', 'wms', 'iVBORw0KGgoAAAANSUhEUgAAACAAAAAgCAIAAAD8GO2jAAAAOklEQVR42mPYYlOBFX2o2IIVkaqeYdSCUQuGgAXUMgiX+lELRi0YChaMFhWjFoxaMFofjFowagEQAQD7rQhqtHN3swAAAABJRU5ErkJggg==', '30a33f086bb63bebd76ca2dfd5551b44');
insert into SYS_Images values ('00000000-0000-0000-0000-000000001012', 'phd', 'iVBORw0KGgoAAAANSUhEUgAAACAAAAAgCAIAAAD8GO2jAAAAOklEQVR42mM4kZKCFf1fsAArIlU9w6gFoxYMAQuoZRAu9aMWjFowFCwYLSpGLRi1YLQ+GLVg1AIgAgAnDp5qbonfGQAAAABJRU5ErkJggg==', '262a0af2eaaf2db7b8290b1dfe5792c1');
insert into SYS_Images values ('00000000-0000-0000-0000-000000001013', 'reguser', 'iVBORw0KGgoAAAANSUhEUgAAACAAAAAgCAIAAAD8GO2jAAAAOklEQVR42mNISTmBFS1Y8B8rIlU9w6gFoxYMAQuoZRAu9aMWjFowFCwYLSpGLRi1YLQ+GLVg1AIgAgAa4Z5qcU/TRgAAAABJRU5ErkJggg==', 'dfd3cc689fa679d39088cc51010e477a');
insert into SYS_Images values ('00000000-0000-0000-0000-000000001014', 'dashboard', 'iVBORw0KGgoAAAANSUhEUgAAACAAAAAgCAIAAAD8GO2jAAAAOklEQVR42mNIOZGCFS34vwArIlU9w6gFoxYMAQuoZRAu9aMWjFowFCwYLSpGLRi1YLQ+GLVg1AIgAgCg8J5qpoxa4QAAAABJRU5ErkJggg==', '3fb9f86038a0ebd82d469ef09a9ad8dc');

-- Banners of site S01 (320x96 PNGs).
insert into SYS_Banner values ('00000000-0000-0000-0000-000000002000', '50000000-0000-0000-0000-000000000001', 'banner1.png', 'iVBORw0KGgoAAAANSUhEUgAAAUAAAABgCAIAAADjKTx/AAABlElEQVR42u3bMQ0AIBAEwbeBDTRhA39oosLACYAwCeVUl2z31F49vjlafDzP3+PLQDwvYJ7nBczzvIB5XsAG4nkB8zwvYJ7nQ8CG4Pl3vYB5XsA8zwuY53kB87yADcTzAuZ5XsA8z6eADcHzLrF4nhcwz/MC5nkBG4jnBczzvIB5nhcwz/sPzPO8Syye5wXM8wI2EM8LmOd5AfM8L2CeF7BBed5/YJ7nXWLxPC9gnhcwz/MC5nlewDwvYAPxvIB5nvcfmOd5l1g8L2CD8ryAeZ4XMM/zAuZ5AfM8L2Ce5/0H5nmXWAbieQHzPC9gnucFzPMCNijPC5jneQHzvP/AhuB5l1g8zwuY53kB87yADcTzAuZ5XsA8zwuY5/0H5nneJRbP8wLmeQEbiOcFzPO8gHmeFzDPC9igPO8/MM/zLrF4nhcwzwuY53kB8zwvYJ4XsIF4XsA8z/sPzPO8SyyeF7BBeV7APM8LmOd5AfO8gHmeFzDP8/4D87xLLAPxvIB5nhcwz/MC5nkB8zwvYJ7nBczzX/sDiRPSQnmBKnQAAAAASUVORK5CYII=', 1, 1);
insert into SYS_Banner values ('00000000-0000-0000-0000-000000002001', '50000000-0000-0000-0000-000000000001', 'banner2.png', 'iVBORw0KGgoAAAANSUhEUgAAAUAAAABgCAIAAADjKTx/AAABlElEQVR42u3bMQ0AIBAEwbeBDTRhA39oosLACYAwCeVUl2z3VF87vjZmfDzP3+PLQDwvYJ7nBczzvIB5XsAG4nkB8zwvYJ7nQ8CG4Pl3vYB5XsA8zwuY53kB87yADcTzAuZ5XsA8z6eADcHzLrF4nhcwz/MC5nkBG4jnBczzvIB5nhcwz/sPzPO8Syye5wXM8wI2EM8LmOd5AfM8L2CeF7BBed5/YJ7nXWLxPC9gnhcwz/MC5nlewDwvYAPxvIB5nvcfmOd5l1g8L2CD8ryAeZ4XMM/zAuZ5AfM8L2Ce5/0H5nmXWAbieQHzPC9gnucFzPMCNijPC5jneQHzvP/AhuB5l1g8zwuY53kB87yADcTzAuZ5XsA8zwuY5/0H5nneJRbP8wLmeQEbiOcFzPO8gHmeFzDPC9igPO8/MM/zLrF4nhcwzwuY53kB8zwvYJ4XsIF4XsA8z/sPzPO8SyyeF7BBeV7APM8LmOd5AfO8gHmeFzDP8/4D87xLLAPxvIB5nhcwz/MC5nkB8zwvYJ7nBczzX/sD4NDSQhyO9SoAAAAASUVORK5CYII=', 1, 2);

-- 009 PGM: the picking plans (配货单) of admin: two open, one done; user has none.
insert into SYS_FuncD values ('PGM_PHD', 'MoveCode', 'PHD', '配货单的移动类型');
insert into SYS_FuncD values ('PGM_PHD', 'PKMInvMove', 'PKM', '配货的库存移动类型');
insert into SYS_ListBoxDetail values ('PGM_PlanStatus', '1', '待配货', 'zh_Hans', null, 1);
insert into SYS_ListBoxDetail values ('PGM_PlanStatus', '2', '已配货', 'zh_Hans', null, 2);
insert into PGM_PlanMaster values ('PHD2612001', 'PHD', 'WO2612001', 'W01', 'W02', 'P1001', '齿轮箱', 20, '急件', '1', 0, 'admin', '2026-12-01 08:00:00', 'admin', '2026-12-01 08:00:00');
insert into PGM_PlanMaster values ('PHD2612002', 'PHD', 'WO2612002', 'W01', 'W03', 'P1002', '电机', 5, '', '1', 0, 'admin', '2026-12-02 09:30:00', 'admin', '2026-12-02 09:30:00');
insert into PGM_PlanMaster values ('PHD2611009', 'PHD', 'WO2611009', 'W01', 'W02', 'P1001', '齿轮箱', 8, '', '2', 0, 'admin', '2026-11-20 10:00:00', 'admin', '2026-11-21 16:00:00');
insert into PGM_PlanDetail values ('PHD2612001', 1, 'C2001', '轴承', 40);
insert into PGM_PlanDetail values ('PHD2612001', 2, 'C2002', '齿轮', 60);
insert into PGM_PlanDetail values ('PHD2612002', 1, 'C3001', '定子', 5);
insert into PGM_PlanDetail values ('PHD2611009', 1, 'C2001', '轴承', 16);

-- 010 SYS: two registrations: 13800000001 has no account yet; 13800000002 has its account, and its password
-- (654321, encrypted with the client's serverPWD as the screens do) can be sent again.
insert into MAP_RegisterInfo values ('r0000000-0000-0000-0000-000000000001', '13800000001', '张三', '江南机械', 'zhangsan@example.com', '机械', '127.0.0.1', '苏州', '', 1, 0, 'admin', '2026-12-10 10:00:00', 'admin', '2026-12-10 10:00:00');
insert into MAP_RegisterInfo values ('r0000000-0000-0000-0000-000000000002', '13800000002', '李四', '北方电气', 'lisi@example.com', '电气', '127.0.0.1', '天津', 'jx21GgxiMSk=', 1, 0, 'admin', '2026-12-05 10:00:00', 'admin', '2026-12-05 10:00:00');
insert into SYS_Users (ID, Code, Name, Password, Remark, IsEnable) values ('a0000000-0000-0000-0000-000000000004', '13800000002', '李四', 'jx21GgxiMSk=', '北方电气', 1);
insert into SYS_UserDomain values ('a0000000-0000-0000-0000-000000000004', 'd0000000-0000-0000-0000-000000000001');
insert into SYS_UserCompany values ('a0000000-0000-0000-0000-000000000004', 'c0000000-0000-0000-0000-000000000001', 1);
insert into SYS_UserSite values ('a0000000-0000-0000-0000-000000000004', '50000000-0000-0000-0000-000000000001', 1);
