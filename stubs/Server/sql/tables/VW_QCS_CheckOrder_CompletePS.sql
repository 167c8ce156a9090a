create view VW_QCS_CheckOrder_CompletePS as select * from VW_QCS_CheckOrder;
