-- SP_WMS_LabelCreate_ByExecutiveOrder @DetailID, @Lot, @PrintQty, @SNP, @UserID, @FuncType, @Location, @Weight
-- Makes the labels of @PrintQty of the executive order @DetailID, @SNP a label (the last one the rest), in stock at @Location, and
-- counts them as printed (PrintQty). Refused (one row: States 0, Msg W012NotOrder / W012OverPrintQty) when the order cannot print or
-- the quantity is more than is left. Else three tables: the result (States 1, Msg W012LabelCreated, Value the number of labels), the
-- order, the labels.
select 0 as States, 'W012NotOrder' as Msg, @DetailID as Value where not exists (select 1 from VW_MES_ExecutiveOrder
    where ID = @DetailID and IsDelete = 0 and ExecutiveOrderStatus <> 'Cancel' and FuncType = @FuncType) or cast(@SNP as real) <= 0
union all select 0, 'W012OverPrintQty', @PrintQty from MES_ExecutiveOrder where ID = @DetailID and (cast(@PrintQty as real) <= 0
    or cast(@PrintQty as real) > Qty - PrintQty);
-- return if any rows
create temp table if not exists NewLabels (LabelID text, Qty real);
delete from NewLabels;
with recursive seq(n) as (select 1 union all select n + 1 from seq where n * cast(@SNP as real) < cast(@PrintQty as real))
insert into NewLabels select 'L' || eo.Number || '-' || printf('%03d', (select count(*) from WMS_LabelExt where PlanOrderCode = eo.Number) + n),
    min(cast(@SNP as real), cast(@PrintQty as real) - (n - 1) * cast(@SNP as real)) from seq, MES_ExecutiveOrder eo where eo.ID = @DetailID;
insert into WMS_Label (LabelID, SiteCode, LocationCode, PartCode, PartName, Lot, Qty, LabelStatus, CreateUser, CreateDate)
    select n.LabelID, eo.SiteCode, nullif(@Location, ''), eo.PartCode, eo.PartName, @Lot, n.Qty, 'Open', @UserID, getdate()
    from NewLabels n, VW_MES_ExecutiveOrder eo where eo.ID = @DetailID;
insert into WMS_LabelExt (LabelID, LabelType, LabelSource, PlanOrderCode, ProduceLineCode, Weight)
    select n.LabelID, 'Product', 'ExecutiveOrder', eo.Number, eo.PlanProduceLineCode, @Weight from NewLabels n, MES_ExecutiveOrder eo where eo.ID = @DetailID;
update MES_ExecutiveOrder set PrintQty = PrintQty + cast(@PrintQty as real) where ID = @DetailID;
select 1 as States, 'W012LabelCreated' as Msg, count(*) as Value from NewLabels;
select * from VW_MES_ExecutiveOrder where ID = @DetailID;
select l.* from VW_WMS_Label l join NewLabels n on n.LabelID = l.LabelID order by l.LabelID;
