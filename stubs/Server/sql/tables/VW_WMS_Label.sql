create view VW_WMS_Label as select l.*, p.PartName, p.PartSpec, p.UnitName as UM, p.PartPicture, s.SiteName, loc.LocationName,
    loc.WarehouseCode, w.WarehouseName
    from WMS_Label l left join MDC_Part p on p.PartCode = l.PartCode left join MDC_Site s on s.SiteCode = l.SiteCode
    left join MDC_Location loc on loc.LocationCode = l.LocationCode left join MDC_Warehouse w on w.WarehouseCode = loc.WarehouseCode;
