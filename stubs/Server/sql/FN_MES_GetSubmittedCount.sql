-- FN_MES_GetSubmittedCount @Number
-- What a ticket's reports not revoked processed.
select ifnull(sum(d.ProcessingQty), 0) from MES_Submitted s join MES_SubmittedDetail d on d.MID = s.ID
    where s.ScatterOrderNumber = @Number and s.ProcessStatus <> 'Remove' and s.IsDelete = 0 and d.IsDelete = 0;
