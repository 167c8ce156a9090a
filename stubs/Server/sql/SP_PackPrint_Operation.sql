-- SP_PackPrint_Operation @Func_ID, @OrderDetail_ID, @PID, @User
-- Online packing (FrmPackPrintIn): puts a trace label (PID, one piece) into the open box of a work order line. Refused when the line is
-- unknown, the PID is in a box already, or every piece of the line is in a box. Result: States ('1' added, '0' refused), Value (the PID), Msg.
create temp table if not exists PIDAdd (States text, Msg text);
delete from PIDAdd;
insert into PIDAdd select null, case when not exists (select 1 from OrderDetail where ID = @OrderDetail_ID) then 'NotOrderLine'
    when exists (select 1 from PIDLabel where PID = @PID) then 'PIDInBox'
    when (select count(*) from PIDLabel where OrderDetail_ID = @OrderDetail_ID) >= (select Qty from OrderDetail where ID = @OrderDetail_ID) then 'OverPackQty'
    else 'PIDAdded' end;
update PIDAdd set States = case when Msg = 'PIDAdded' then '1' else '0' end;
insert into PIDLabel (ID, PID, OrderDetail_ID, Label_ID, Status, Type, CreateUser, CreateDate, UpdateUser, UpdateTime) select newid(), @PID, @OrderDetail_ID, null, 'Open', 'On-Line', @User, getdate(), @User, getdate() from PIDAdd where States = '1';
insert into OrderPID (ID, OrderDetail_ID, PID_ID) select newid(), @OrderDetail_ID, ID from PIDLabel where PID = @PID and (select States from PIDAdd) = '1';
select States, @PID as Value, Msg from PIDAdd;
