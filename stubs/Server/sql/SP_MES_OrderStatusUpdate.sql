-- SP_MES_OrderStatusUpdate @ScatterOrderNumber, @UserID
-- After a ticket's quality order: its executive order is complete once each of its tickets is inspected.
update MES_ExecutiveOrder set ExecutiveOrderStatus = 'Complete' where ID = (select ExecutiveOrderID from MES_ScatterOrder where Number = @ScatterOrderNumber)
    and not exists (select 1 from MES_ScatterOrder so where so.ExecutiveOrderID = MES_ExecutiveOrder.ID and so.IsDelete = 0 and so.ScatterOrderStatus <> 'Inspected');
select ExecutiveOrderStatus from MES_ExecutiveOrder where ID = (select ExecutiveOrderID from MES_ScatterOrder where Number = @ScatterOrderNumber);
