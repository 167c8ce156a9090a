-- The PIDs taken out of their boxes (FrmPackExtractListQry), with their box, part and work order's counts; 004's trace labels taken out
-- of their boxes (PIDExtract) in the same columns. CreateUserName: who took it out.
create view VW_WMS_PID_Label_PackExtract_PR as select e.Number, e.FuncType,
    (select ListBoxDetailName from SYS_ListBoxDetail where ListBoxDetailID = 'WMS_MoveType' and ListBoxDetailCode = e.FuncType) as MoveName,
    v.SiteCode, v.SiteName, e.LabelID, e.PID, v.PartCode, v.PartName, v.PartSpec, v.ExecutiveOrderNumber, b.SNP, v.Qty, v.PackQty, v.UnPackQty,
    '已提取' as WarehouseName, e.CreateUser, e.CreateDate, (select Name from SYS_Users u where u.Code = e.CreateUser) as CreateUserName
    from WMS_PIDExtract e join VW_WMS_PID_Label v on v.PID = e.PID left join WMS_PrintMaster b on b.Number = e.Number
    union all select d.Number, e.Type, '拆包', d.Site_Code, d.Site_Name, lb.Code, e.PID, d.Part_Code, d.Part_Name, d.Part_Spec, d.Number, lb.SNP,
        lb.Qty, null, null, '已拆包', e.CreateUser, e.CreateDate, (select Name from SYS_Users u where u.Code = e.CreateUser)
    from PIDExtract e left join Label lb on lb.ID = e.Label_ID left join VW_OrderDetail d on d.ID = e.OrderDetail_ID;
