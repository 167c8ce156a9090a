-- Labels with their site, part, location, warehouse and status.
create view VB_Label as select l.ID, l.Code, l.Number, l.FuncType, l.Site_ID, s.Code as Site_Code, s.Name as Site_Name, l.Part_ID,
    p.Code as Part_Code, p.Name as Part_Name, p.Spec as Part_Spec, p.UM, l.Loc_ID, lc.Code as Loc_Code, lc.Name as Loc_Name,
    w.Code as WH_Code, w.Name as WH_Name, l.Qty, l.SNP, l.Lot, l.Ref, l.EffDate, l.Supplier_Code, ls.Code as LabelStatus_Code,
    ls.Name as LabelStatus_Name, l.CreateUser, l.CreateDate, l.UpdateUser, l.UpdateTime
    from Label l left join SYS_Site s on s.ID = l.Site_ID left join Part p on p.ID = l.Part_ID left join Loc lc on lc.ID = l.Loc_ID
    left join WH w on w.ID = lc.WH_ID left join LabelStatus ls on ls.ID = l.LabelStatus_ID;
