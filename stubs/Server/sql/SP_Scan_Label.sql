-- SP_Scan_Label @Func_ID, @User_Code, @Req, @ToSite, @ToLocation, @LabelID
-- Checks an internal label before it is matched with a customer's label: it must be in stock at the site @ToSite and not matched
-- yet. The row: States '1' (Value: the label's part) or '0' (Value: the label, Msg: LabelInvalid or LabelValided).
select case when l.ID is null or ifnull(ls.IsStocked, 0) = 0 or s.ID is null or l.Site_ID <> s.ID then '0'
            when exists (select 1 from LabelValid v where v.Label_ID = l.ID and v.IsSuccessed = 1) then '0' else '1' end as States,
    case when l.ID is null or ifnull(ls.IsStocked, 0) = 0 or s.ID is null or l.Site_ID <> s.ID
            or exists (select 1 from LabelValid v where v.Label_ID = l.ID and v.IsSuccessed = 1) then @LabelID else p.Code end as Value,
    case when l.ID is null or ifnull(ls.IsStocked, 0) = 0 or s.ID is null or l.Site_ID <> s.ID then 'LabelInvalid'
         when exists (select 1 from LabelValid v where v.Label_ID = l.ID and v.IsSuccessed = 1) then 'LabelValided' else 'OK' end as Msg
from (select 1) left join Label l on l.Code = @LabelID left join LabelStatus ls on ls.ID = l.LabelStatus_ID left join Part p on p.ID = l.Part_ID
    left join Site s on s.Code = @ToSite;
