-- SP_WMS_LabelCreate_ByProduce @DetailID, @Lot, @PrintQty, @SNP, @UserID, @FuncType, @Location, @Weight
-- Makes the labels of @PrintQty of the plan order line @DetailID (released: LineStatus 2), @SNP a label (the last one the rest), in
-- stock at @Location, and counts them as printed. Refused (one row: States 0, Msg W012NotOrder / W012OverPrintQty) when the line cannot print
-- or the quantity is more than is left. Else three tables: the result (States 1, Msg W012LabelCreated), the line, the labels.
select 0 as States, 'W012NotOrder' as Msg, @DetailID as Value where not exists (select 1 from VW_PGM_OrderMasterDetail
    where ID = @DetailID and LineStatus = '2' and FuncType = @FuncType) or cast(@SNP as real) <= 0
union all select 0, 'W012OverPrintQty', @PrintQty from PGM_OrderDetail where ID = @DetailID and (cast(@PrintQty as real) <= 0
    or cast(@PrintQty as real) > OrderQty - PrintedQty);
-- return if any rows
create temp table if not exists NewLabels (LabelID text, Qty real);
delete from NewLabels;
with recursive seq(n) as (select 1 union all select n + 1 from seq where n * cast(@SNP as real) < cast(@PrintQty as real))
insert into NewLabels select 'L' || d.Number || '-' || d.Line || '-' || printf('%03d', (select count(*) from VW_WMS_Label
    where PlanOrderCode = d.Number and PartCode = d.PartCode) + n),
    min(cast(@SNP as real), cast(@PrintQty as real) - (n - 1) * cast(@SNP as real)) from seq, PGM_OrderDetail d where d.ID = @DetailID;
insert into WMS_Label (LabelID, SiteCode, LocationCode, PartCode, Lot, Qty, LabelStatus, CreateUser, CreateDate)
    select n.LabelID, m.SiteCode, nullif(@Location, ''), d.PartCode, @Lot, n.Qty, 'Open', @UserID, getdate()
    from NewLabels n, PGM_OrderDetail d join PGM_OrderMaster m on m.Number = d.Number where d.ID = @DetailID;
insert into WMS_LabelExt (LabelID, Ref, LabelType, LabelSource, SupplierCode, PlanOrderCode, Weight)
    select n.LabelID, d.Ref, 'Box', 'PlanOrder', m.SupplierCode, d.Number, @Weight
    from NewLabels n, PGM_OrderDetail d join PGM_OrderMaster m on m.Number = d.Number where d.ID = @DetailID;
update PGM_OrderDetail set PrintedQty = PrintedQty + cast(@PrintQty as real), PrintDate = getdate(),
    PrintCreateDate = ifnull(PrintCreateDate, getdate()) where ID = @DetailID;
select 1 as States, 'W012LabelCreated' as Msg, count(*) as Value from NewLabels;
select * from VW_PGM_OrderMasterDetail where ID = @DetailID;
select l.* from VW_WMS_Label l join NewLabels n on n.LabelID = l.LabelID order by l.LabelID;
