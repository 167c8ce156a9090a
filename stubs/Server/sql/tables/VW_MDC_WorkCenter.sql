create view VW_MDC_WorkCenter as select * from MDC_WorkCenter;
