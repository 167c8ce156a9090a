-- SP_SYS_RegisterUser @MobilePhone, @PassWord, @UserName, @Email, @CompanyName, @CreateUser
-- Makes the account of a registration: login code = the phone, password as the client sends it, in the domain, company and
-- default site of the user who makes it; the registration keeps the contact data and the password. Refused when the account
-- exists. Results: the user, its domain, company and site, the registration, and last (Table5) RESULT ('0' made, '1' refused) and MSG.
create temp table if not exists RegisterResult (RESULT text, MSG text);
delete from RegisterResult;
insert into RegisterResult select '1', '账号' || @MobilePhone || '已存在' where exists (select 1 from SYS_Users where Code = @MobilePhone);
insert into SYS_Users (ID, Code, Name, Password, Remark, IsEnable)
    select newid(), @MobilePhone, @UserName, @PassWord, @CompanyName, 1 where not exists (select 1 from RegisterResult);
insert into SYS_UserDomain select n.ID, ud.Domain_ID from SYS_Users n, SYS_Users c join SYS_UserDomain ud on ud.User_ID = c.ID
    where n.Code = @MobilePhone and c.Code = @CreateUser and not exists (select 1 from RegisterResult);
insert into SYS_UserCompany select n.ID, uc.Company_ID, uc.IsDefault from SYS_Users n, SYS_Users c join SYS_UserCompany uc on uc.User_ID = c.ID
    where n.Code = @MobilePhone and c.Code = @CreateUser and uc.IsDefault = 1 and not exists (select 1 from RegisterResult);
insert into SYS_UserSite select n.ID, us.Site_ID, us.IsDefault from SYS_Users n, SYS_Users c join SYS_UserSite us on us.User_ID = c.ID
    where n.Code = @MobilePhone and c.Code = @CreateUser and us.IsDefault = 1 and not exists (select 1 from RegisterResult);
update MAP_RegisterInfo set Password = @PassWord, UserName = @UserName, Email = @Email, CompanyName = @CompanyName,
    UpdateUser = @CreateUser, UpdateDate = getdate() where MobilePhone = @MobilePhone and not exists (select 1 from RegisterResult);
insert into RegisterResult select '0', '账号' || @MobilePhone || '已创建' where not exists (select 1 from RegisterResult);
select ID, Code, Name, Remark, IsEnable from SYS_Users where Code = @MobilePhone;
select d.Code, d.Name from SYS_Domain d join SYS_UserDomain ud on ud.Domain_ID = d.ID join SYS_Users u on u.ID = ud.User_ID where u.Code = @MobilePhone;
select c.Code, c.Name from SYS_Company c join SYS_UserCompany uc on uc.Company_ID = c.ID join SYS_Users u on u.ID = uc.User_ID where u.Code = @MobilePhone;
select s.Code, s.Name from SYS_Site s join SYS_UserSite us on us.Site_ID = s.ID join SYS_Users u on u.ID = us.User_ID where u.Code = @MobilePhone;
select * from VW_MAP_RegisterInfo where MobilePhone = @MobilePhone;
select RESULT, MSG from RegisterResult;
