-- The labels on each pallet.
create view VW_PackInLabels as select pk.Code as PackLabel_Code, l.ID as Label_ID, l.Code as Label_Code
    from Label l join Packlabel pk on pk.ID = l.Packlabel_ID;
