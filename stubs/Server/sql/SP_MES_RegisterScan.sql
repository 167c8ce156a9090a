-- SP_MES_RegisterScan @ScatterOrderNumber, @Code, @RegisterType, @RegisterStatus, @WorkStationCode, @UserID
-- Registers a staff member or device (@RegisterType Staff, Device) of the work station's site (no station: the ticket's) on a ticket not
-- yet complete, in a status (@RegisterStatus, e.g. On). Refused (one table: States 0, Value, Msg NotExistScatterOrder /
-- NotExistRegisterCode) for a ticket or code that is not there; else two tables: the resource (ResourceCode, RegisterName) and its
-- registration.
select 0 as States, @ScatterOrderNumber as Value, 'NotExistScatterOrder' as Msg where not exists (select 1 from MES_ScatterOrder
    where Number = @ScatterOrderNumber and IsDelete = 0 and ScatterOrderStatus in ('Release', 'Register', 'Start', 'Pause', 'Stop'))
union all select 0, @Code, 'NotExistRegisterCode' where not exists (select 1 from (select ifnull((select SiteCode from MDC_WorkStation
        where WorkStationCode = @WorkStationCode), (select eo.SiteCode from MES_ScatterOrder so join MES_ExecutiveOrder eo on eo.ID = so.ExecutiveOrderID
        where so.Number = @ScatterOrderNumber)) as SiteCode) ws
    left join MDC_Staff st on @RegisterType = 'Staff' and st.StaffCode = @Code and st.SiteCode = ws.SiteCode and st.IsDelete = 0
    left join MDC_Device d on @RegisterType = 'Device' and d.DeviceCode = @Code and d.SiteCode = ws.SiteCode and d.IsDelete = 0
    where coalesce(st.ID, d.ID) is not null);
-- return if any rows
update MES_RegisterOrder set ScatterOrderID = (select ID from MES_ScatterOrder where Number = @ScatterOrderNumber), RegisterStatus = @RegisterStatus,
    RegisterTime = getdate(), UpdateUser = @UserID, UpdateDate = getdate()
    where WorkStationCode = @WorkStationCode and RegisterType = @RegisterType and RegisterCode = @Code and IsDelete = 0;
insert into MES_RegisterOrder (ID, ScatterOrderID, WorkStationCode, RegisterType, RegisterCode, RegisterStatus, RegisterTime, CreateUser, CreateDate)
    select newid(), ID, @WorkStationCode, @RegisterType, @Code, @RegisterStatus, getdate(), @UserID, getdate() from MES_ScatterOrder
    where Number = @ScatterOrderNumber and changes() = 0;
select RegisterCode as ResourceCode, RegisterName from VW_MES_RegisterOrder
    where WorkStationCode = @WorkStationCode and RegisterType = @RegisterType and RegisterCode = @Code and IsDelete = 0;
select * from VW_MES_RegisterOrder where WorkStationCode = @WorkStationCode and RegisterType = @RegisterType and RegisterCode = @Code and IsDelete = 0;
