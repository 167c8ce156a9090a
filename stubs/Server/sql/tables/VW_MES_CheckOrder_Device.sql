create view VW_MES_CheckOrder_Device as select * from VW_MES_CheckOrder_CheckDetail;
