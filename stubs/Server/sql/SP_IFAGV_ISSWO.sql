-- SP_IFAGV_ISSWO @OrderNumber
-- Sends a picking order (FrmOrderPrintPK) to the AGV interface: a task ISSWO, and the order counts one print more.
insert into IF_Task values (newid(), 'AGV', 'ISSWO', @OrderNumber, null, null, getdate());
update OrderHeader set PrintCount = PrintCount + 1, PrintDate = getdate() where Number = @OrderNumber;
