-- A product's check with its ticket and its items' counts: items (CheckQty), passed (OKQty), failed (NGQty).
create view VW_MES_PatrolOrderDetailPID as select c.*, c.MID as PatrolOrderID, so.Number as ScatterOrderNumber,
    (select count(*) from MES_PatrolOrderDetailPIDCheck i where i.MID = c.ID and i.IsDelete = 0) as CheckQty,
    (select count(*) from MES_PatrolOrderDetailPIDCheck i where i.MID = c.ID and i.IsDelete = 0 and i.CheckResult = 1) as OKQty,
    (select count(*) from MES_PatrolOrderDetailPIDCheck i where i.MID = c.ID and i.IsDelete = 0 and i.CheckResult = 0) as NGQty
    from MES_PatrolOrderDetailPID c left join MES_ScatterOrder so on so.ID = c.ScatterOrderID;
