create view VW_MDC_Tooling as select t.ID, t.SiteCode, s.SiteName, t.DeviceCode, t.DeviceName
    from MDC_Tooling t left join MDC_Site s on s.SiteCode = t.SiteCode where t.IsDelete = 0;
