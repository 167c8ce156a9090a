-- SP_LabelScan @Func_ID, @Label_Code, @Number, @MoveType_Code, @Loc_Code, @User_Code, @IsDelete, @Req, @PKMFuncType, @Qty, @IsFIFO, @IsReLoc, @PackLabel_Code, @IsCheck
-- Takes a stocked label into the open transfer @Number of the movement type: a line of its part, from its location. The row: States
-- ('1' taken, '0' not), Value (the label), Msg (a message code: OK, NotNumber, NotLabel, LabelNotStock, LabelScaned), the label's part,
-- quantity (LabelQty), unit, location and lot, and the transfer's count of labels (QtyBox). The labels move when it is submitted.
insert into TransDetail (ID, TransHeader_ID, Part_ID, FromLoc_ID, Qty, Lot, UpdateTime)
    select newid(), th.ID, l.Part_ID, l.Loc_ID, l.Qty, l.Lot, getdate()
    from TransHeader th join MoveType mt on mt.ID = th.MoveType_ID and mt.Code = @MoveType_Code, Label l join LabelStatus ls on ls.ID = l.LabelStatus_ID
    where th.Number = @Number and th.IsClose = 0 and th.IsCancel = 0 and l.Code = @Label_Code and ls.IsStocked = 1
        and not exists (select 1 from VW_TransLabel t where t.Number = @Number and t.Label_ID = l.ID);
insert into TransLabel (ID, TransDetail_ID, Label_ID, Qty, UpdateTime)
    select newid(), td.ID, l.ID, l.Qty, getdate() from TransDetail td, Label l where changes() > 0 and td.rowid = last_insert_rowid() and l.Code = @Label_Code;
select case when changes() > 0 then '1' else '0' end as States, @Label_Code as Value,
    case when changes() > 0 then 'OK' when th.ID is null then 'NotNumber' when l.ID is null then 'NotLabel'
         when ifnull(ls.IsStocked, 0) = 0 then 'LabelNotStock' else 'LabelScaned' end as Msg,
    p.Code as Part_Code, p.Name as Part_Name, l.Qty as LabelQty, p.UM, lc.Code as Loc_Code, l.Lot,
    (select count(1) from VW_TransLabel t where t.Number = @Number) as QtyBox
from (select 1) left join TransHeader th on th.Number = @Number and th.IsClose = 0 and th.IsCancel = 0
    left join Label l on l.Code = @Label_Code left join LabelStatus ls on ls.ID = l.LabelStatus_ID left join Part p on p.ID = l.Part_ID
    left join Loc lc on lc.ID = l.Loc_ID;
