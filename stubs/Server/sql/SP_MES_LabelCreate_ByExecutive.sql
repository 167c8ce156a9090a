-- SP_MES_LabelCreate_ByExecutive @Number, @PrintQty, @UserID, @FuncID
-- Makes the labels of the executive order @Number's pieces up to @PrintQty, one a piece (PID: the order's number and the piece's
-- serial), and counts them printed (PrintQty). Refused (one table: States 0, Msg NotExistExecutiveOrder) for an order that is not there;
-- else three tables: the result (States 1, Value the number of labels made), the order, its labels.
select 0 as States, 'NotExistExecutiveOrder' as Msg, @Number as Value
    where not exists (select 1 from MES_ExecutiveOrder where Number = @Number and IsDelete = 0);
-- return if any rows
with recursive seq(n) as (select 1 union all select n + 1 from seq where n < cast(@PrintQty as integer))
insert into MES_ExecutiveOrderLabel (ID, MID, PID, Code, CreateUser, CreateDate)
    select newid(), eo.ID, eo.Number || '-' || printf('%04d', n), eo.Number || '-' || printf('%04d', n), @UserID, getdate()
    from seq, MES_ExecutiveOrder eo where eo.Number = @Number and n > (select count(*) from MES_ExecutiveOrderLabel where MID = eo.ID);
select 1 as States, 'LabelCreated' as Msg, changes() as Value;
update MES_ExecutiveOrder set PrintQty = (select count(*) from MES_ExecutiveOrderLabel where MID = MES_ExecutiveOrder.ID) where Number = @Number;
select * from VW_MES_ExecutiveOrder where Number = @Number;
select * from VW_MES_ExecutiveOrderLabel where Number = @Number order by Code;
