-- The PIDs taken out of their boxes (FrmPackExtractListQry), with their box, part and work order's counts.
create view VW_WMS_PID_Label_PackExtract_PR as select e.Number, e.FuncType,
    (select ListBoxDetailName from SYS_ListBoxDetail where ListBoxDetailID = 'WMS_MoveType' and ListBoxDetailCode = e.FuncType) as MoveName,
    v.SiteCode, v.SiteName, e.LabelID, e.PID, v.PartCode, v.PartName, v.PartSpec, v.ExecutiveOrderNumber, b.SNP, v.Qty, v.PackQty, v.UnPackQty,
    '已提取' as WarehouseName, e.CreateUser, e.CreateDate
    from WMS_PIDExtract e join VW_WMS_PID_Label v on v.PID = e.PID left join WMS_PrintMaster b on b.Number = e.Number;
