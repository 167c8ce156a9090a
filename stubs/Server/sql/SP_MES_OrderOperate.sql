-- SP_MES_OrderOperate @Type, @Number, @Operate, @UserID
-- An operation on an order of a type: SO Delete voids a ticket that has no report. RESULT 0 with MSG, else 1 and why.
select '1' as RESULT, '工票' || @Number || '已报工，不可作废' as MSG where @Type = 'SO' and @Operate = 'Delete'
    and exists (select 1 from MES_Submitted where ScatterOrderNumber = @Number and ProcessStatus <> 'Remove' and IsDelete = 0);
-- return if any rows
update MES_ScatterOrder set IsDelete = 1, UpdateUser = @UserID, UpdateDate = getdate()
    where @Type = 'SO' and @Operate = 'Delete' and Number = @Number and IsDelete = 0 and ScatterOrderStatus not in ('Complete', 'Inspected');
select case when changes() > 0 then '0' else '1' end as RESULT, case when changes() > 0 then '工票' || @Number || '已作废' else '工票' || @Number || '不可作废' end as MSG
    where @Type = 'SO' and @Operate = 'Delete';
