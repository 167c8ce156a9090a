create view VW_MDC_Device as select * from MDC_Device;
