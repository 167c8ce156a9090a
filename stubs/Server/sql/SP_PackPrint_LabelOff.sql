-- SP_PackPrint_LabelOff @Func_ID, @LabelID, @PID, @UnPackQty, @SNP, @User, @ID
-- Offline packing (FrmPackPrintOff): puts a trace label (PID, one piece) into the box of the scanned label (Off-Line) for the work order
-- line @ID. Refused when the box label is unknown, the PID is in a box already, the box holds SNP pieces, or the line has no piece left
-- (UnPackQty). Result: States ('1' added, '0' refused), Value (the PID), Msg.
create temp table if not exists PIDAdd (States text, Msg text);
delete from PIDAdd;
insert into PIDAdd select null, case when not exists (select 1 from Label where Code = @LabelID) then 'NotBoxLabel'
    when not exists (select 1 from OrderDetail where ID = @ID) then 'NotOrderLine'
    when exists (select 1 from PIDLabel where PID = @PID) then 'PIDInBox'
    when (select count(*) from PIDLabel p join Label l on l.ID = p.Label_ID where l.Code = @LabelID) >= cast(@SNP as real) then 'BoxFull'
    when cast(@UnPackQty as real) <= 0 then 'OverPackQty' else 'PIDAdded' end;
update PIDAdd set States = case when Msg = 'PIDAdded' then '1' else '0' end;
insert into PIDLabel (ID, PID, OrderDetail_ID, Label_ID, Status, Type, CreateUser, CreateDate, UpdateUser, UpdateTime) select newid(), @PID, @ID, (select ID from Label where Code = @LabelID), 'Open', 'Off-Line', @User, getdate(), @User, getdate()
    from PIDAdd where States = '1';
insert into OrderPID (ID, OrderDetail_ID, PID_ID) select newid(), @ID, ID from PIDLabel where PID = @PID and (select States from PIDAdd) = '1';
select States, @PID as Value, Msg from PIDAdd;
