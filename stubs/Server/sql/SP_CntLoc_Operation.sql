-- SP_CntLoc_Operation @ID, @IsBack, @User
-- Moves a count line one step on (@IsBack 0) or back (1), where VW_CntLoc gives that step a title; the line's Msg tells the step
-- and who took it. Result: States ('1' done, '0' refused) and Msg.
update CntLoc set Msg = (select case when @IsBack = 1 then OperationBackTitle else OperationTitle end from VW_CntLoc v where v.ID = CntLoc.ID) || '：' || @User,
    Status = cast(cast(Status as integer) + case when @IsBack = 1 then -1 else 1 end as text), UpdateUser = @User, UpdateDate = getdate()
where ID = @ID and (select case when @IsBack = 1 then OperationBackTitle else OperationTitle end from VW_CntLoc v where v.ID = @ID) is not null;
select case when changes() > 0 then '1' else '0' end as States,
    case when changes() > 0 then (select Msg from CntLoc where ID = @ID) else '盘点单当前状态不能执行此操作' end as Msg;
