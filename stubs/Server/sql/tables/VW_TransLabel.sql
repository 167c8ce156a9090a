-- Each label of each transfer, with the transfer's state.
create view VW_TransLabel as select tl.ID, tl.Qty, tl.Label_ID, l.Code as LabelCode, th.Number, th.MoveType_ID, mt.Code as MoveTypeCode,
    th.IsClose, th.IsCancel, p.Code as Part_Code, p.Name as Part_Name, p.UM, s.Code as Site_Code, s.Name as Site_Name,
    fl.Code as FromLoc_Code, tloc.Code as Loc_Code, td.Lot, th.UpdateUser, tl.UpdateTime
    from TransLabel tl join TransDetail td on td.ID = tl.TransDetail_ID join TransHeader th on th.ID = td.TransHeader_ID
    join MoveType mt on mt.ID = th.MoveType_ID join Label l on l.ID = tl.Label_ID left join Part p on p.ID = td.Part_ID
    left join SYS_Site s on s.ID = th.Site_ID left join Loc fl on fl.ID = td.FromLoc_ID left join Loc tloc on tloc.ID = th.ToLoc_ID;
