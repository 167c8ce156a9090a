-- Extract records (FrmPackExtractListQry): each trace label taken out of its box, by whom and when.
create view VW_WMS_PID_Label_PackExtract_PR as select d.Number, e.Type as FuncType, '拆包' as MoveName, d.Site_Code as SiteCode,
    d.Site_Name as SiteName, lb.Code as LabelID, e.PID, d.Part_Code as PartCode, d.Part_Name as PartName, d.Part_Spec as PartSpec,
    d.Number as ExecutiveOrderNumber, lb.SNP, lb.Qty, null as PackQty, null as UnPackQty, '已拆包' as WarehouseName,
    e.CreateUser, u.Name as CreateUserName, e.CreateDate
    from PIDExtract e left join Label lb on lb.ID = e.Label_ID left join VW_OrderDetail d on d.ID = e.OrderDetail_ID
    left join SYS_Users u on u.Code = e.CreateUser;
