-- SP_PackPrint_Extract @PID, @User
-- Takes a packed trace label (in a closed box) out of its box (FrmPackExtract): the extract is recorded (PIDExtract), the box label holds one
-- piece less, and the PID leaves the box. Refused when the PID is in no packed box. Result: States ('1' taken out, '0' refused), Value, Msg.
create temp table if not exists PIDOut (States text, Msg text, ID text, Label_ID text, OrderDetail_ID text, Type text);
delete from PIDOut;
insert into PIDOut select case when p.ID is null then '0' else '1' end, case when p.ID is null then 'NotPackPID' else 'PackExtracted' end,
    p.ID, p.Label_ID, p.OrderDetail_ID, p.Type
    from (select 1) left join PIDLabel p on p.PID = @PID and p.Status = 'Close';
insert into PIDExtract select newid(), @PID, Label_ID, OrderDetail_ID, Type, @User, getdate() from PIDOut where States = '1';
update Label set Qty = Qty - 1, UpdateUser = @User, UpdateTime = getdate() where ID = (select Label_ID from PIDOut where States = '1');
delete from OrderPID where PID_ID = (select ID from PIDOut where States = '1');
delete from PIDLabel where ID = (select ID from PIDOut where States = '1');
select States, @PID as Value, Msg from PIDOut;
