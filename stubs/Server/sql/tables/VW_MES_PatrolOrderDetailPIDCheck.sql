create view VW_MES_PatrolOrderDetailPIDCheck as select * from MES_PatrolOrderDetailPIDCheck;
