-- SP_IFAGV_ISSSO @OrderNumber
-- Sends a ship notice (FrmOrderPrintSO) to the AGV interface: a task ISSSO, and the order counts one print more.
insert into IF_Task values (newid(), 'AGV', 'ISSSO', @OrderNumber, null, null, getdate());
update OrderHeader set PrintCount = PrintCount + 1, PrintDate = getdate() where Number = @OrderNumber;
