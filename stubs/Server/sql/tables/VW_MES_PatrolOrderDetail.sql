create view VW_MES_PatrolOrderDetail as select d.*, so.Number as ScatterOrderNumber, so.ExecutiveOrderID
    from MES_PatrolOrderDetail d left join MES_ScatterOrder so on so.ID = d.ScatterOrderID;
