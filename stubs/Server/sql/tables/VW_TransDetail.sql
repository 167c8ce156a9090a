create view VW_TransDetail as select td.*, th.Number, mt.Code as MoveTypeCode, s.Code as Site_Code, p.Code as PartCode
    from TransDetail td join TransHeader th on th.ID = td.TransHeader_ID join MoveType mt on mt.ID = th.MoveType_ID
    left join SYS_Site s on s.ID = th.Site_ID left join Part p on p.ID = td.Part_ID;
