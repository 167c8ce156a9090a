-- SP_LabelScanSplitMerge @Func_ID, @User_Code, @TransHeader_Number, @Site_Code, @Loc_Code, @Label_Code, @IsDelete, @IsCSUpdLabel, @IsCTLabel, @IsCheckLot, @IsCheckLoc
-- Takes a stocked label into the open split or merge @TransHeader_Number (as SP_LabelScan): a merge takes labels of one part only, and
-- of one lot (@IsCheckLot 'True') and one location (@IsCheckLoc 'True'). The row as SP_LabelScan's; Msg also PartNotSame, LotNotSame, LocNotSame.
create temp table if not exists ScanFirst (Part_ID text, Lot text, Loc_ID text);
delete from ScanFirst;
insert into ScanFirst select td.Part_ID, td.Lot, td.FromLoc_ID from TransDetail td join TransHeader th on th.ID = td.TransHeader_ID
    where th.Number = @TransHeader_Number order by td.rowid limit 1;
insert into TransDetail (ID, TransHeader_ID, Part_ID, FromLoc_ID, Qty, Lot, UpdateTime)
    select newid(), th.ID, l.Part_ID, l.Loc_ID, l.Qty, l.Lot, getdate()
    from TransHeader th, Label l join LabelStatus ls on ls.ID = l.LabelStatus_ID
    where th.Number = @TransHeader_Number and th.IsClose = 0 and th.IsCancel = 0 and l.Code = @Label_Code and ls.IsStocked = 1
        and not exists (select 1 from VW_TransLabel t where t.Number = @TransHeader_Number and t.Label_ID = l.ID)
        and not exists (select 1 from ScanFirst f where f.Part_ID <> l.Part_ID or (@IsCheckLot = 'True' and ifnull(f.Lot, '') <> ifnull(l.Lot, ''))
            or (@IsCheckLoc = 'True' and ifnull(f.Loc_ID, '') <> ifnull(l.Loc_ID, '')));
insert into TransLabel (ID, TransDetail_ID, Label_ID, Qty, UpdateTime)
    select newid(), td.ID, l.ID, l.Qty, getdate() from TransDetail td, Label l where changes() > 0 and td.rowid = last_insert_rowid() and l.Code = @Label_Code;
select case when changes() > 0 then '1' else '0' end as States, @Label_Code as Value,
    case when changes() > 0 then 'OK' when th.ID is null then 'NotNumber' when l.ID is null then 'NotLabel'
         when ifnull(ls.IsStocked, 0) = 0 then 'LabelNotStock'
         when exists (select 1 from VW_TransLabel t where t.Number = @TransHeader_Number and t.Label_ID = l.ID) then 'LabelScaned'
         when f.Part_ID <> l.Part_ID then 'PartNotSame' when ifnull(f.Lot, '') <> ifnull(l.Lot, '') then 'LotNotSame' else 'LocNotSame' end as Msg,
    p.Code as Part_Code, p.Name as Part_Name, l.Qty as LabelQty, p.UM, lc.Code as Loc_Code, l.Lot,
    (select count(1) from VW_TransLabel t where t.Number = @TransHeader_Number) as QtyBox
from (select 1) left join TransHeader th on th.Number = @TransHeader_Number and th.IsClose = 0 and th.IsCancel = 0
    left join Label l on l.Code = @Label_Code left join LabelStatus ls on ls.ID = l.LabelStatus_ID left join Part p on p.ID = l.Part_ID
    left join Loc lc on lc.ID = l.Loc_ID left join ScanFirst f;
