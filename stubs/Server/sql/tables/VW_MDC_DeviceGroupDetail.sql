-- Device groups and their devices: each device of a site is a group of its own.
create view VW_MDC_DeviceGroupDetail as select DeviceCode as DeviceGroupCode, DeviceCode, DeviceName, SiteCode, IsDelete from MDC_Device;
