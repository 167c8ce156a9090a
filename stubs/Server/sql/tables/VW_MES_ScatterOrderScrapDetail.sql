create view VW_MES_ScatterOrderScrapDetail as select d.*, ng.ListBoxDetailName as NGReasonName, sr.ListBoxDetailName as ScarpReasonName
    from MES_ScatterOrderScrapDetail d
    left join SYS_ListBoxDetail ng on ng.ListBoxDetailID = 'MES_NGReason' and ng.ListBoxDetailCode = d.NGReason and ng.Lang = 'zh_CHS'
    left join SYS_ListBoxDetail sr on sr.ListBoxDetailID = 'MES_ScarpReason' and sr.ListBoxDetailCode = d.ScarpReason and sr.Lang = 'zh_CHS';
