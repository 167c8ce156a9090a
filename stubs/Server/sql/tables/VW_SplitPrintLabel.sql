-- Splits and merges: each label a closed or open transfer took (OldLabel) against each label it made (Label).
create view VW_SplitPrintLabel as select t.Number, t.MoveTypeCode as MoveType_Code, t.Site_Code, t.Site_Name, t.FromLoc_Code,
    nl.Loc_Code as ToLoc_Code, t.LabelCode as OldLabel_Code, nl.Code as Label_Code, t.Part_Code, t.Part_Name, t.UpdateUser,
    pl.UpdateTime, t.Lot, pl.Qty as NewQty, t.Qty as OldQty, t.IsClose
    from Print p join PrintLabel pl on pl.Print_ID = p.ID join VW_TransLabel t on t.Number = p.Number and t.MoveType_ID = p.MoveType_ID
    join VB_Label nl on nl.ID = pl.Label_ID;
