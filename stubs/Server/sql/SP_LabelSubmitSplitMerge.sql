-- SP_LabelSubmitSplitMerge @Func_ID, @User_Code, @TransHeader_Number, @Site_Code, @Loc_Code, @Label_Code, @IsCSUpdLabel
-- Closes the open split or merge @TransHeader_Number once the labels to make are in PrintLabel (Label_ID the empty GUID) and their
-- quantities add up to the labels taken: each new label (code: the transfer's number, '-', the row's Remark) gets the part, lot,
-- location and status of the first label taken, the labels taken are used up (status 005-3, quantity 0). Results: the check (States
-- 1, or 0 with Msg NotNumber, NoLabelSubmit or QtyNotMatch), then, when done, the function's label format and the new labels (VB_Label).
create temp table if not exists SubmitSplit (States integer, Msg text);
delete from SubmitSplit;
insert into SubmitSplit select case when th.ID is null or t.Qty is null or abs(ifnull(n.Qty, 0) - t.Qty) > 0.0001 then 0 else 1 end,
    case when th.ID is null then 'NotNumber' when t.Qty is null then 'NoLabelSubmit' when abs(ifnull(n.Qty, 0) - t.Qty) > 0.0001 then 'QtyNotMatch' else 'OK' end
from (select 1) left join TransHeader th on th.Number = @TransHeader_Number and th.IsClose = 0 and th.IsCancel = 0
    left join (select sum(Qty) as Qty from VW_TransLabel where Number = @TransHeader_Number) t
    left join (select sum(pl.Qty) as Qty from PrintLabel pl join Print p on p.ID = pl.Print_ID where p.Number = @TransHeader_Number) n;
insert into Label (ID, Code, Number, FuncType, Site_ID, Part_ID, Loc_ID, Qty, SNP, Lot, Ref, EffDate, Supplier_Code, LabelStatus_ID, CreateUser, CreateDate,
        UpdateUser, UpdateTime, LabelCSInfo)
    select pl.ID, @TransHeader_Number || '-' || pl.Remark, @TransHeader_Number, mt.Code, f.Site_ID, f.Part_ID, f.Loc_ID, pl.Qty, p.SNP, f.Lot, f.Ref,
        f.EffDate, f.Supplier_Code, f.LabelStatus_ID, @User_Code, getdate(), @User_Code, getdate(),
        (select group_concat(LabelCode, ',') from VW_TransLabel where Number = @TransHeader_Number) || (case when mt.Code like 'M%' then ' 合并' else ' 拆分' end)
    from PrintLabel pl join Print p on p.ID = pl.Print_ID join MoveType mt on mt.ID = p.MoveType_ID,
        (select l.* from Label l join TransLabel tl on tl.Label_ID = l.ID join TransDetail td on td.ID = tl.TransDetail_ID
            join TransHeader th on th.ID = td.TransHeader_ID where th.Number = @TransHeader_Number order by tl.rowid limit 1) f
    where p.Number = @TransHeader_Number and pl.Label_ID = '00000000-0000-0000-0000-000000000000' and exists (select 1 from SubmitSplit where States = 1);
update PrintLabel set Label_ID = ID where Label_ID = '00000000-0000-0000-0000-000000000000' and exists (select 1 from SubmitSplit where States = 1)
    and Print_ID in (select ID from Print where Number = @TransHeader_Number);
update Label set Qty = 0, LabelStatus_ID = (select ID from LabelStatus where Code = '005-3'), UpdateUser = @User_Code, UpdateTime = getdate()
    where ID in (select Label_ID from VW_TransLabel where Number = @TransHeader_Number) and exists (select 1 from SubmitSplit where States = 1)
        and ID not in (select pl.Label_ID from PrintLabel pl join Print p on p.ID = pl.Print_ID where p.Number = @TransHeader_Number);
update TransHeader set IsClose = 1, UpdateUser = @User_Code, UpdateTime = getdate()
    where Number = @TransHeader_Number and exists (select 1 from SubmitSplit where States = 1);
select States, @TransHeader_Number as Value, Msg from SubmitSplit;
select h.Code as FormatCode, h.PrintQty, d.PrintType, d.Line, d.Type, d.Content, d.ShowFormat
from FormatDetail d join FormatHeader h on h.ID = d.FormatHeader_ID
where exists (select 1 from SubmitSplit where States = 1) and h.ID = (select ID from (select ID, 1 as k from FormatHeader
        where Code = (select Value from SYS_FuncD where FuncID = @Func_ID and FuncType = 'FormatCode') union all select ID, 2 from FormatHeader where IsDefault = 1)
    order by k limit 1)
order by d.Line, d.rowid;
select * from VB_Label where ID in (select pl.Label_ID from PrintLabel pl join Print p on p.ID = pl.Print_ID where p.Number = @TransHeader_Number)
    and exists (select 1 from SubmitSplit where States = 1) order by Code;
