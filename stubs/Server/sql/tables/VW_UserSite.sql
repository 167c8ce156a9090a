-- The sites of each user with their company and domain (User_ID = SYS_Users.ID), from the Core's SYS_UserSite.
create view VW_UserSite as select us.User_ID, u.Code as User_Code, s.ID as Site_ID, s.Code as Site_Code, s.Name as Site_Name, us.IsDefault,
    c.Code as Company_Code, d.Code as Domain_Code, u.IsEnable
    from SYS_UserSite us join SYS_Users u on u.ID = us.User_ID join SYS_Site s on s.ID = us.Site_ID
    join SYS_Company c on c.ID = s.Company_ID join SYS_Domain d on d.ID = c.Domain_ID;
