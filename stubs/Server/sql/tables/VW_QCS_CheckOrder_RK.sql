create view VW_QCS_CheckOrder_RK as select * from VW_QCS_CheckOrder;
