-- A label (its quantity Qty is also its SNP) with its WMS_LabelExt attributes and the names of its part, site, location, warehouse.
create view VW_WMS_Label as select l.LabelID, l.SiteCode, l.LocationCode, l.PartCode, ifnull(l.PartName, p.Name) as PartName, l.Lot, l.Qty,
    l.Qty as SNP, l.LabelStatus, l.CreateUser, l.CreateDate, l.UpdateUser, l.UpdateDate, x.Ref, x.LabelType, x.LabelSource, x.SupplierCode,
    x.PurcOrderCode, x.PlanOrderCode, x.ProduceLineCode, x.PalletCode, x.Number, ifnull(x.IsLock, 0) as IsLock, x.Weight, p.Spec as PartSpec,
    p.UM, null as PartPicture, s.Name as SiteName, loc.LocationName, loc.WarehouseCode, w.WarehouseName
    from WMS_Label l left join WMS_LabelExt x on x.LabelID = l.LabelID left join Part p on p.Code = l.PartCode
    left join SYS_Site s on s.Code = l.SiteCode left join MDC_Location loc on loc.LocationCode = l.LocationCode
    left join MDC_Warehouse w on w.WarehouseCode = loc.WarehouseCode;
