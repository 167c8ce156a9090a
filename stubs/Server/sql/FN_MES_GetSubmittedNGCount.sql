-- FN_MES_GetSubmittedNGCount @Number
-- The bad pieces of a ticket's reports not revoked.
select ifnull(sum(d.NoProduct), 0) from MES_Submitted s join MES_SubmittedDetail d on d.MID = s.ID
    where s.ScatterOrderNumber = @Number and s.ProcessStatus <> 'Remove' and s.IsDelete = 0 and d.IsDelete = 0;
