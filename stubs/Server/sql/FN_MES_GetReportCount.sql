-- FN_MES_GetReportCount @Number
-- What a ticket may still report: its quantity less what its reports processed.
select max(so.Qty - FN_MES_GetSubmittedCount(so.Number), 0) from MES_ScatterOrder so where so.Number = @Number;
