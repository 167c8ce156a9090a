create view VW_QCS_CheckOrder_Ship as select * from VW_QCS_CheckOrder;
