-- SP_LabelCreate_BatchNew @Func_ID, @ID, @FuncType, @SNP, @PrintDate, @PrintQty, @Location, @Lot, @Ref, @FiFoDate, @User, @Part_ID
-- The labels of an order line @ID (FrmOrderLabelDetail, FrmPackPrintIn): PrintQty in labels of SNP each (the last one the rest), coded
-- <order>-<line>-<nnn> on from the line's labels, at the order's site and the location, status '0' (new), linked to the line (OrderLabel).
-- Refused when the line is not open or PrintQty is more than is left to print. Results: States; Msg (a message code); the labels made
-- (Code, ID, Part_Code, Qty, Lot), left out when refused.
create temp table if not exists LineLabel (States text, Msg text, Number text, Prefix text, Done integer, Site_ID text, Part_ID text, Loc_ID text, SNP real, PrintQty real);
delete from LineLabel;
insert into LineLabel select null, case when w.ID is null then 'NotOrderLine' when not (cast(@SNP as real) > 0 and cast(@PrintQty as real) > 0) then 'NotQty'
        when cast(@PrintQty as real) > w.Qty - w.AlreadyPrintQty then 'OverPrintQty' else 'LabelCreated' end,
    w.Number, w.Number || '-' || w.Line, (select count(*) from OrderLabel where OrderDetail_ID = @ID), w.Site_ID, w.Part_ID,
    (select ID from Loc where Code = @Location and Site_ID = w.Site_ID), cast(@SNP as real), cast(@PrintQty as real)
    from (select 1) left join VW_OrderLabelMaster_WO w on w.ID = @ID;
update LineLabel set States = case when Msg = 'LabelCreated' then '1' else '0' end;
create temp table if not exists NewLabel (ID text, Code text, Qty real);
delete from NewLabel;
insert into NewLabel with recursive n(i) as (select 1 union all select i + 1 from n, LineLabel c where c.States = '1' and i * c.SNP < c.PrintQty)
    select newid(), c.Prefix || '-' || substr('00' || (c.Done + i), -3), min(c.SNP, c.PrintQty - (i - 1) * c.SNP) from n, LineLabel c where c.States = '1';
insert into Label (ID, Code, Number, FuncType, Site_ID, Part_ID, Loc_ID, Qty, SNP, Lot, Ref, EffDate, LabelStatus_ID, CreateUser, CreateDate)
    select n.ID, n.Code, c.Number, @FuncType, c.Site_ID, c.Part_ID, c.Loc_ID, n.Qty, c.SNP, @Lot, @Ref, @PrintDate, (select ID from LabelStatus where Code = '0'), @User, getdate()
    from NewLabel n, LineLabel c;
insert into OrderLabel (ID, OrderDetail_ID, Label_ID, UpdateTime) select newid(), @ID, ID, getdate() from NewLabel;
select States from LineLabel;
select Msg from LineLabel;
select n.Code, n.ID, p.Code as Part_Code, n.Qty, @Lot as Lot from NewLabel n, LineLabel c join Part p on p.ID = c.Part_ID order by n.Code;
