create view VW_MES_RegisterOrder as select r.*, coalesce(st.StaffName, d.DeviceName) as RegisterName, ws.WorkStationName, so.Number as ScatterOrderNumber
    from MES_RegisterOrder r left join MDC_WorkStation ws on ws.WorkStationCode = r.WorkStationCode
    left join MES_ScatterOrder so on so.ID = r.ScatterOrderID left join MES_ExecutiveOrder eo on eo.ID = so.ExecutiveOrderID
    left join MDC_Staff st on r.RegisterType = 'Staff' and st.StaffCode = r.RegisterCode and st.SiteCode = ifnull(ws.SiteCode, eo.SiteCode)
    left join MDC_Device d on r.RegisterType = 'Device' and d.DeviceCode = r.RegisterCode and d.SiteCode = ifnull(ws.SiteCode, eo.SiteCode);
