-- SP_MES_OrderOperate @Type, @Number, @Operate, @UserID
-- An operation on an order of a type: SO Delete voids a ticket that has no report. RESULT 0 with MSG, else 1 and why.
select '1' as RESULT, '工票' || @Number || '已报工，不可作废' as MSG where @Type = 'SO' and @Operate = 'Delete'
    and exists (select 1 from MES_Submitted where ScatterOrderNumber = @Number and ProcessStatus <> 'Remove' and IsDelete = 0);
-- return if any rows
update MES_ScatterOrder set IsDelete = 1, UpdateUser = @UserID, UpdateDate = getdate()
    where @Type = 'SO' and @Operate = 'Delete' and Number = @Number and IsDelete = 0 and ScatterOrderStatus not in ('Complete', 'Inspected');
select case when changes() > 0 then '0' else '1' end as RESULT, case when changes() > 0 then '工票' || @Number || '已作废' else '工票' || @Number || '不可作废' end as MSG
    where @Type = 'SO' and @Operate = 'Delete';
-- return if any rows
-- QO Revoke revokes a quality order that is neither reworked nor scrapped: its ticket is complete (not inspected) again.
select '1' as RESULT, '质检单' || @Number || case when qo.ID is null then '不存在' else '已返工或已报废，不可撤销' end as MSG
    from (select 1) left join MES_QualityOrder qo on qo.Number = @Number and qo.IsDelete = 0 where @Type = 'QO' and @Operate = 'Revoke'
    and (qo.ID is null or qo.QualityOrderStatus <> 'Normal' or exists (select 1 from MES_ScatterOrderScrap where SourceOrderID = qo.ID and IsDelete = 0));
-- return if any rows
update MES_ExecutiveOrder set ExecutiveOrderStatus = 'Start' where @Type = 'QO' and @Operate = 'Revoke' and ExecutiveOrderStatus = 'Complete'
    and ID = (select so.ExecutiveOrderID from MES_ScatterOrder so join MES_QualityOrder qo on qo.ScatterOrderID = so.ID where qo.Number = @Number);
update MES_ScatterOrder set ScatterOrderStatus = 'Complete', IsComplete = 0, QualifiedQty = 0, IndustrialWasteQty = 0, WasteQty = 0, UpdateUser = @UserID,
    UpdateDate = getdate() where @Type = 'QO' and @Operate = 'Revoke' and ID = (select ScatterOrderID from MES_QualityOrder where Number = @Number);
update MES_QualityOrder set QualityOrderStatus = 'Revoke', IsDelete = 1, UpdateUser = @UserID, UpdateDate = getdate()
    where @Type = 'QO' and @Operate = 'Revoke' and Number = @Number;
select '0' as RESULT, '质检单' || @Number || '已撤销' as MSG where @Type = 'QO' and @Operate = 'Revoke';
