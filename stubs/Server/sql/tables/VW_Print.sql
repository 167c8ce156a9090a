create view VW_Print as select * from Print;
