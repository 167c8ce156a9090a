-- FN_MES_GetDeviceCode @Number, @ProcessStep, @Type
-- The devices (Type DeviceCode) or toolings (ToolingFixture) a step of a ticket or executive order (by number) may use: its site's.
select d.DeviceCode, d.DeviceName from MDC_Device d where @Type = 'DeviceCode' and d.IsDelete = 0 and d.SiteCode in
    (select eo.SiteCode from MES_ExecutiveOrder eo where eo.Number = @Number
     union select so.SiteCode from VW_MES_ScatterOrder so where so.Number = @Number)
union all
select t.DeviceCode, t.DeviceName from MDC_Tooling t where @Type = 'ToolingFixture' and t.IsDelete = 0 and t.SiteCode in
    (select eo.SiteCode from MES_ExecutiveOrder eo where eo.Number = @Number
     union select so.SiteCode from VW_MES_ScatterOrder so where so.Number = @Number);
