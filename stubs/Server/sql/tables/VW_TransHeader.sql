create view VW_TransHeader as select th.*, mt.Code as MoveType_Code, l.Code as ToLoc_Code, pk.Code as Packlabel_Code,
    (select count(1) from TransLabel tl join TransDetail td on td.ID = tl.TransDetail_ID where td.TransHeader_ID = th.ID) as QtyBox
    from TransHeader th join MoveType mt on mt.ID = th.MoveType_ID left join Loc l on l.ID = th.ToLoc_ID left join Packlabel pk on pk.ID = th.Packlabel_ID;
