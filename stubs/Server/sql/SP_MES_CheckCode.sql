-- SP_MES_CheckCode @Number, @ProcessStep, @Type, @Code
-- Whether a scanned device or tooling (Type DeviceCode / ToolingFixture) may serve the step: RESULT 0, else 1 with MSG.
select case when exists (select 1 from FN_MES_GetDeviceCode(@Number, @ProcessStep, @Type) where DeviceCode = @Code) then '0' else '1' end as RESULT,
    case when exists (select 1 from FN_MES_GetDeviceCode(@Number, @ProcessStep, @Type) where DeviceCode = @Code) then ''
        else (case @Type when 'ToolingFixture' then '工装' else '设备' end) || @Code || '不可用于此工序' end as MSG;
