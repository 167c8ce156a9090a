-- The label transactions with their part, site, unit and document state (TRMStatus).
create view VW_WMS_TranLabel as select tl.Number, tl.FuncType, tl.Line, tl.LabelID, tl.PartCode, tl.CreateUser, tl.UpdateUser, tl.ToLot, tl.ToRef,
    tl.ToSiteCode, tl.ToLocation, tl.FromLot, tl.FromRef, tl.FromSiteCode, tl.FromLocation, p.PartName, p.PartSpec, s.SiteName,
    p.UnitName, tl.Status, tl.Remark, tl.Req, tm.Status as TRMStatus, tl.CreateDate, tl.UpdateDate, tl.Qty as QTY
    from WMS_TranLabel tl left join WMS_TranMaster tm on tm.Number = tl.Number and tm.FuncType = tl.FuncType
    left join MDC_Part p on p.PartCode = tl.PartCode left join MDC_Site s on s.SiteCode = tl.ToSiteCode;
