-- SP_IFAGV_ISSWB @OrderNumber
-- Sends a work order (FrmOrderPrintWO) to the AGV interface: a task ISSWB, and the order counts one print more.
insert into IF_Task values (newid(), 'AGV', 'ISSWB', @OrderNumber, null, null, getdate());
update OrderHeader set PrintCount = PrintCount + 1, PrintDate = getdate() where Number = @OrderNumber;
