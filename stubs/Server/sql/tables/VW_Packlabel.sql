create view VW_Packlabel as select pk.ID, pk.Code, pk.Code as Name, l.Code as Loc_Code, pa.Code as Pack_Code, pa.Color as Pack_Color,
    pa.Material as Pack_Material, pa.Property as Pack_Property
    from Packlabel pk left join Loc l on l.ID = pk.Loc_ID left join Pack pa on pa.ID = pk.Pack_ID;
