-- Packing records (FrmPackListQry): each packed trace label (PID) with its box label (LabelID), work order, part and counts.
create view VW_WMS_PID_Label_PR as select p.Number, p.Type as FuncType, case p.Type when 'Off-Line' then '离线包装' else '在线包装' end as MoveName,
    p.Site_Code as SiteCode, p.Site_Name as SiteName, p.Label_Code as LabelID, p.PID, p.Part_Code as PartCode, p.Part_Name as PartName,
    p.Part_Spec as PartSpec, p.Number as ExecutiveOrderNumber, lb.SNP, p.Qty, p.PackQty, p.UnPackQty, p.Status as WarehouseName,
    p.UpdateUser as CreateUser, u.Name as CreateUserName, p.UpdateTime as CreateDate
    from VW_PIDLabel p left join Label lb on lb.ID = p.Label_ID
    left join SYS_Users u on u.Code = p.UpdateUser where p.Status = 'Close';
