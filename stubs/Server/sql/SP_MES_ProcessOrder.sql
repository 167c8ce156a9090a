-- SP_MES_ProcessOrder @Type, @Number, @UserID
-- Starts (Launch) or pauses (Pause) a ticket: RESULT 0 with MSG and the ticket's StartDate, else 1 and why.
select '1' as RESULT, '工票' || @Number || '不存在' as MSG where not exists (select 1 from MES_ScatterOrder where Number = @Number and IsDelete = 0);
-- return if any rows
select '1' as RESULT, '工票' || @Number || '状态为' || ifnull(l.ListBoxDetailName, so.ScatterOrderStatus) || '，不可' || case @Type when 'Pause' then '暂停' else '开工' end as MSG
    from MES_ScatterOrder so left join SYS_ListBoxDetail l on l.ListBoxDetailID = 'MES_ScatterOrderStatus' and l.ListBoxDetailCode = so.ScatterOrderStatus
    where so.Number = @Number and ((@Type = 'Launch' and so.ScatterOrderStatus not in ('Release', 'Register', 'Pause', 'Stop'))
        or (@Type = 'Pause' and so.ScatterOrderStatus <> 'Start'));
-- return if any rows
update MES_ScatterOrder set ScatterOrderStatus = case @Type when 'Pause' then 'Pause' else 'Start' end, StartDate = ifnull(StartDate, getdate()),
    UpdateUser = @UserID, UpdateDate = getdate() where Number = @Number;
select '0' as RESULT, '工票' || @Number || case @Type when 'Pause' then '已暂停' else '已开工' end as MSG, StartDate from MES_ScatterOrder where Number = @Number;
