create view VW_MDC_Partner as select * from MDC_Partner;
