-- FN_GetLoc @User_Code
-- The storage locations of the user's sites (customers' locations, with a PartnerCode, left out), with their site and warehouse.
select l.Code, l.Name, s.Code as Site_Code, w.Code as WH_Code, w.Name as WH_Name
from Loc l join SYS_Site s on s.ID = l.Site_ID join VW_UserSite us on us.Site_ID = l.Site_ID and us.User_Code = @User_Code
    left join WH w on w.ID = l.WH_ID
where l.PartnerCode is null
order by l.Code
