create view VW_MDC_ShiftGroup as select * from MDC_ShiftGroup;
