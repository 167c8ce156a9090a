-- SP_TranMasterCreate @FuncID, @LabelID, @MoveTypeCode, @UserCode
-- A new open transfer of the movement type for a split or merge that starts with the stocked label @LabelID, at the label's site;
-- its number: the movement type's code, the date and a serial. Results: the check (States 1, or 0 with Value the label and Msg
-- NotMoveType, NotLabel or LabelNotStock), then, when it was made, the number as Value.
create temp table if not exists TranCreate (Number text);
delete from TranCreate;
insert into TranCreate select mt.Code || substr(strftime('%Y%m%d', getdate()), 3) || printf('%04d', (select count(1) from TransHeader where MoveType_ID = mt.ID) + 1)
    from MoveType mt, Label l join LabelStatus ls on ls.ID = l.LabelStatus_ID and ls.IsStocked = 1 where mt.Code = @MoveTypeCode and l.Code = @LabelID;
insert into TransHeader (ID, Number, MoveType_ID, Site_ID, IsClose, IsCancel, UpdateUser, UpdateTime)
    select newid(), c.Number, mt.ID, l.Site_ID, 0, 0, @UserCode, getdate() from TranCreate c, MoveType mt, Label l where mt.Code = @MoveTypeCode and l.Code = @LabelID;
select case when c.Number is null then 0 else 1 end as States, @LabelID as Value,
    case when c.Number is not null then 'OK' when mt.ID is null then 'NotMoveType' when l.ID is null then 'NotLabel' else 'LabelNotStock' end as Msg
from (select 1) left join TranCreate c left join MoveType mt on mt.Code = @MoveTypeCode left join Label l on l.Code = @LabelID;
select Number as Value from TranCreate;
