-- SP_IFAGV_Send @OrderNumber, @Part_Code, @TaskType, @User
-- Sends an order line (FrmSendAGVHeader: the order and the part) to the AGV interface as a task of the type.
insert into IF_Task values (newid(), 'AGV', @TaskType, @OrderNumber, @Part_Code, @User, getdate());
