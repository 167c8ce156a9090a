-- SP_IFWCS_Send @OrderNumber, @Part_Code, @TaskType, @User
-- Sends an order line (FrmSendWCSHeader: the order and the part) to the WCS interface as a task of the type.
insert into IF_Task values (newid(), 'WCS', @TaskType, @OrderNumber, @Part_Code, @User, getdate());
