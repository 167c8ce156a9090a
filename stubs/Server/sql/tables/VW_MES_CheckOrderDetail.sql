create view VW_MES_CheckOrderDetail as select * from MES_CheckOrderDetail;
