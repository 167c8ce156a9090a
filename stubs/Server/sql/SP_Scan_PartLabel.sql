-- SP_Scan_PartLabel @Label_Code, @Func_ID, @User_Code, @IsLabelCode
-- Reads a scanned code as a label or else a part. States 1: Value is the label's (or the part's) code; 2: a label that is not in
-- stock, Msg says so, Value its code; 0: neither, Value the code as scanned. @IsLabelCode 0 (008): Value is the label's part.
select case when l.ID is not null and ifnull(ls.IsStocked, 0) = 1 then '1' when l.ID is not null then '2' when p.ID is not null then '1' else '0' end as States,
    coalesce(case when @IsLabelCode = 0 then lp.Code end, l.Code, p.Code, @Label_Code) as Value,
    case when l.ID is not null and ifnull(ls.IsStocked, 0) = 0 then '标签' || l.Code || '不在库存中（' || ifnull(ls.Name, '') || '）'
         when l.ID is null and p.ID is null then '标签或物料' || @Label_Code || '不存在' else '' end as Msg
from (select 1) left join Label l on l.Code = @Label_Code left join LabelStatus ls on ls.ID = l.LabelStatus_ID left join Part lp on lp.ID = l.Part_ID left join Part p on p.Code = @Label_Code;
