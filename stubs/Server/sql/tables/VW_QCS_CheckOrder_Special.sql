create view VW_QCS_CheckOrder_Special as select * from VW_QCS_CheckOrder;
