-- Labels with their site, part, location, warehouse and status; (005) the pallet's pack, the last transfer, the order that made it.
create view VB_Label as select l.ID, l.Code, l.Number, l.FuncType, l.Site_ID, s.Code as Site_Code, s.Name as Site_Name, l.Part_ID,
    p.Code as Part_Code, p.Name as Part_Name, p.Spec as Part_Spec, p.UM, l.Loc_ID, lc.Code as Loc_Code, lc.Name as Loc_Name,
    w.Code as WH_Code, w.Name as WH_Name, l.Qty, l.SNP, l.Lot, l.Ref, l.EffDate, l.Supplier_Code, ls.Code as LabelStatus_Code,
    ls.Name as LabelStatus_Name, l.CreateUser, l.CreateDate, l.UpdateUser, l.UpdateTime,
    l.Packlabel_ID, pa.Name as Pack_Name, l.Line, l.Remark, l.EffDate as FIFODate, l.LabelCSInfo, l.LabelSource as LabelSource_Name,
    l.Number as TransHeader_Number, l.FuncType as MoveType_Code, oh.OrderType_Code, oh.Number as OrderHeader_Number, l.Customer_Code
    from Label l left join SYS_Site s on s.ID = l.Site_ID left join Part p on p.ID = l.Part_ID left join Loc lc on lc.ID = l.Loc_ID
    left join WH w on w.ID = lc.WH_ID left join LabelStatus ls on ls.ID = l.LabelStatus_ID
    left join Packlabel pk on pk.ID = l.Packlabel_ID left join Pack pa on pa.ID = pk.Pack_ID
    left join OrderLabel ol on ol.Label_ID = l.ID left join OrderDetail od on od.ID = ol.OrderDetail_ID left join OrderHeader oh on oh.ID = od.OrderHeader_ID;
