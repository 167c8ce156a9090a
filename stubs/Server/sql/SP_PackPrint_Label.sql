-- SP_PackPrint_Label @Func_ID, @LabelID, @User
-- Offline packing (FrmPackPrintOff): the box label scanned first. Results: States, Value (the label), Msg; then the label's site and part,
-- the work order line its trace labels are packed for (ID, Number; empty before the first one: the order is chosen on the screen), WOQty
-- the line's quantity, Qty the box's (the label's quantity), PackQty the line's packed pieces; left out when the label is unknown or its
-- box is packed (its trace labels closed).
create temp table if not exists BoxLabel (States text, Msg text, Label_ID text, OrderDetail_ID text);
delete from BoxLabel;
insert into BoxLabel select null, case when l.ID is null then 'NotBoxLabel'
        when exists (select 1 from PIDLabel where Label_ID = l.ID and Status = 'Close') then 'BoxPacked' else 'LabelScanned' end,
    l.ID, (select OrderDetail_ID from PIDLabel where Label_ID = l.ID)
    from (select 1) left join Label l on l.Code = @LabelID;
update BoxLabel set States = case when Msg = 'LabelScanned' then '1' else '0' end;
select States, @LabelID as Value, Msg from BoxLabel;
select l.Site_Code, l.Site_Name, l.Part_Code, l.Part_Name, ifnull(d.Number, '') as Number, ifnull(d.ID, '') as ID, d.Qty as WOQty, l.Qty,
        (select count(*) from PIDLabel where OrderDetail_ID = d.ID and Status = 'Close') as PackQty, l.Code as Label_Code
    from BoxLabel b join VB_Label l on l.ID = b.Label_ID left join VW_OrderDetail d on d.ID = b.OrderDetail_ID where b.States = '1';
