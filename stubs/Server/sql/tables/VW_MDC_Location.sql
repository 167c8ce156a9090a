create view VW_MDC_Location as select l.ID, l.SiteCode, s.SiteName, l.LocationCode, l.LocationName, l.WarehouseCode, w.WarehouseName
    from MDC_Location l left join MDC_Site s on s.SiteCode = l.SiteCode left join MDC_Warehouse w on w.WarehouseCode = l.WarehouseCode
    where l.IsDelete = 0;
