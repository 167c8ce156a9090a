-- The sites each user may work on (UserID = the login code), from the Core's SYS_UserSite.
create view VW_MDC_SiteValid as select u.Code as UserID, s.Code as SiteCode, s.Name as SiteName, us.IsDefault, 0 as IsDelete
    from SYS_UserSite us join SYS_Users u on u.ID = us.User_ID join SYS_Site s on s.ID = us.Site_ID;
