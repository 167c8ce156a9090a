-- Stands in for the product's database schema: the tables and views the Core's server calls and SQL read. Ids are GUID text, dates 'yyyy-MM-dd HH:mm:ss', BIT columns answer true/false.

create table SYS_Profile (SCFName text primary key, Title text not null);

create table SYS_Domain (ID text primary key, Code text not null unique collate nocase, Name text not null);
create table SYS_Company (ID text primary key, Code text not null unique, Name text not null, Domain_ID text not null references SYS_Domain(ID));
create table SYS_Site (ID text primary key, Code text not null unique, Name text not null, Company_ID text not null references SYS_Company(ID));

-- Password is kept as the client's Cryptography.Encrypt(password, serverPWD) makes it; Code is the login account.
create table SYS_Users (ID text primary key, Code text not null unique collate nocase, Name text not null, Password text not null,
    Remark text, IsEnable BIT not null default 1,
    UserID text generated always as (Code) virtual);
create table SYS_UserDomain (User_ID text not null references SYS_Users(ID), Domain_ID text not null references SYS_Domain(ID), primary key (User_ID, Domain_ID));
create table SYS_UserCompany (User_ID text not null references SYS_Users(ID), Company_ID text not null references SYS_Company(ID), IsDefault BIT not null default 0, primary key (User_ID, Company_ID));
create table SYS_UserSite (User_ID text not null references SYS_Users(ID), Site_ID text not null references SYS_Site(ID), IsDefault BIT not null default 0, primary key (User_ID, Site_ID));

-- A login session; the table is rebuilt at each start, so a restarted server knows no session. ServerPWD: the key the client sent.
create table SYS_Session (SessionID integer primary key autoincrement, User_ID text not null references SYS_Users(ID), Domain_Code text,
    OSCode text, CertValue text, LoginTime text not null, LastTime text not null, ServerPWD text);

create table SYS_Log (ID integer primary key autoincrement, SessionID integer, UserID text, LogSource text, LogType integer, LogMsg text,
    LogText text, Remark text, CreateDate text not null);

-- Settings: SetID such as 'Default.Language'. User settings are per user code (UserID), as the modules' SQL reads them.
create table SYS_Setting (SetID text primary key, SetValue text);
create table SYS_UserSetting (UserID text not null, SetID text not null, SetValue text, primary key (UserID, SetID));

-- Texts per language (Lang = the client's Lang enum name, e.g. zh_Hans).
create table SYS_Message (Code text not null, Lang text not null, Text text not null, primary key (Code, Lang));
create table SYS_Word (Code text not null, Lang text not null, Name text not null, Remark text, primary key (Code, Lang));
create table SYS_PageWord (Func_ID text not null, Lang text not null, Table_Code text not null, Field_Code text not null, Word_Name text not null);
-- (Rows are neither deleted nor disabled here: IsDelete 0, IsEnable 1.)
create table SYS_ListBoxDetail (ListBoxDetailID text not null, ListBoxDetailCode text not null, ListBoxDetailName text not null, Lang text not null,
    Parameter text, Sort integer, IsDelete BIT as (0), IsEnable BIT as (1), primary key (ListBoxDetailID, ListBoxDetailCode, Lang));

-- Plug-ins: the DLL bytes are not stored; they come from each part's build output (Namespace.dll).
create table SYS_Plugin (ID text primary key, Code text not null unique, Name text not null, Namespace text not null unique);

-- Menus: one tile per part (Object_ID null: a sub-menu) and under it one row per screen (Object_Item = class name in Plugin_ID's namespace).
create table SYS_Menu (ID text primary key, Func_ID text, Menu_Name text not null, Menu_Code text not null unique, Menu_Remark text,
    Object_Item text, Upper_ID text references SYS_Menu(ID), Object_ID text, CodeRules_ID text, Images_ID text, Images_Code text,
    IsDialog BIT not null default 0, Sort integer, EditPlugin_ID text, Object_EditItem text, Plugin_ID text references SYS_Plugin(ID));
create table SYS_MenuWord (Menu_ID text not null references SYS_Menu(ID), Lang text not null, Name text not null, primary key (Menu_ID, Lang));
create table SYS_UserMenu (User_ID text not null references SYS_Users(ID), Menu_ID text not null references SYS_Menu(ID), primary key (User_ID, Menu_ID));
create table SYS_UserFavored (User_ID text not null references SYS_Users(ID), Menu_ID text not null references SYS_Menu(ID), Sort integer, primary key (User_ID, Menu_ID));

-- Numbering: next = Prefix + date (DateFormat, .NET format) + serial (SerialLength digits); the serial restarts when the date part changes.
create table SYS_CodeRules (ID text primary key, Code text not null unique, Name text, Prefix text not null default '', DateFormat text not null default '',
    SerialLength integer not null default 4, LastDate text not null default '', LastSerial integer not null default 0);

-- Icons (base64 PNG) and banners (base64 image per site).
create table SYS_Images (ID text primary key, Code text not null unique, Storage_Data text not null, MD5 text not null);
create view VW_Images as select ID, Code, Storage_Data, MD5 from SYS_Images;
create table SYS_Banner (ID text primary key, Site_ID text not null references SYS_Site(ID), Filename text not null, Data text not null, IsEnable BIT not null default 1, Sort integer);
create view VW_Banner as select ID, Site_ID, Filename, Data, IsEnable from SYS_Banner order by Sort;

-- Server-side printers (a job is written to <data>/printers/<printer>/), reports (a report renders the rows of its SQL as text).
create table SYS_Printer (Name text primary key);
create table SYS_Report (ID text primary key, Name text not null, Title text not null);
-- The SMS the client reports sending (an SMS itself is written to <data>/sms/).
create table SYS_SMS_Log (ID text primary key, MID text, MobilePhone text, ValidCode text, SendDate text, IsSendFlag integer, Remark text,
    CreateUser text, CreateDate text);

-- A screen's settings (Utility.GetFrmFuncD / GetFrmAllFuncD), by the menu's Func_ID.
create table SYS_FuncD (FuncID text not null, FuncType text not null, Value text, Remark text, primary key (FuncID, FuncType));

-- 009 PGM: picking plans (配货单) and their lines.
create table PGM_PlanMaster (Number text primary key, FuncType text not null, Ref text, FromWHCode text, WHCode text, PartCode text,
    PartName text, PartQty real, Remark text, PlanStatus text not null, IsDelete BIT not null default 0,
    CreateUser text, CreateDate text, UpdateUser text, UpdateDate text);
create view VW_PGM_PlanMaster as select * from PGM_PlanMaster;
create table PGM_PlanDetail (Number text not null references PGM_PlanMaster(Number), Line integer not null, PartCode text, PartName text,
    PartQty real, primary key (Number, Line));
create view VW_PGM_PlanDetail as select * from PGM_PlanDetail;

-- 010 SYS: registrations made on the phone app; whether the account is made and the SMS sent comes from SYS_Users and SYS_SMS_Log.
create table MAP_RegisterInfo (ID text primary key, MobilePhone text not null unique, UserName text, CompanyName text, Email text,
    Industry text, CityIP text, CityName text, Password text, IsEnable BIT not null default 1, IsDelete BIT not null default 0,
    CreateUser text, CreateDate text, UpdateUser text, UpdateDate text);
create view VW_MAP_RegisterInfo as select r.*,
    case when exists (select 1 from SYS_Users u where u.Code = r.MobilePhone) then '已建账号' else '未建账号' end as IsCreateAccount,
    case when exists (select 1 from SYS_SMS_Log l where l.MobilePhone = r.MobilePhone and l.IsSendFlag = 1) then '已发送短信' else '未发送短信' end as IsSendSMS,
    (select Name from SYS_Users u where u.Code = r.CreateUser) as CreateUserName,
    (select Name from SYS_Users u where u.Code = r.UpdateUser) as UpdateUserName
    from MAP_RegisterInfo r;
