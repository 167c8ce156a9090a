-- The PIDs packed (FrmPackListQry): in a box being filled or done; 004's trace labels packed in boxes (PIDLabel) in the same columns.
-- CreateDate (004's list orders by it): when the piece was packed; CreateUser, CreateUserName: who packed it.
create view VW_WMS_PID_Label_PR as select *, (select UpdateDate from WMS_PID d where d.PID = v.PID) as CreateDate,
    (select UpdateUser from WMS_PID d where d.PID = v.PID) as CreateUser,
    (select u.Name from WMS_PID d join SYS_Users u on u.Code = d.UpdateUser where d.PID = v.PID) as CreateUserName
    from VW_WMS_PID_Label v where Status in ('Open', 'Close')
    union all select p.PID, p.Number, p.Number, p.Status, p.Site_Code, p.Part_Code, p.Part_Name, p.Part_Spec, p.Qty, p.PackQty, p.UnPackQty,
        p.Type, p.Label_Code, lb.SNP, p.Site_Name, p.Status, case p.Type when 'Off-Line' then '离线包装' else '在线包装' end, p.UpdateTime,
        p.UpdateUser, (select Name from SYS_Users u where u.Code = p.UpdateUser)
    from VW_PIDLabel p left join Label lb on lb.ID = p.Label_ID where p.Status = 'Close';
