-- Run last, after seed.sql and each part's NNN_Part.sql: the menu words and the user menus of every menu row.
-- admin has every menu; user every menu but the SYS part.
insert into SYS_MenuWord select ID, 'zh_Hans', Menu_Name from SYS_Menu;
insert into SYS_UserMenu select 'a0000000-0000-0000-0000-000000000001', ID from SYS_Menu;
insert into SYS_UserMenu select 'a0000000-0000-0000-0000-000000000002', ID from SYS_Menu where Menu_Code not like 'SYS%';
