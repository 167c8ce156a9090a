-- SP_GetPrintCSLabel @FuncID, @Number, @MoveTypeCode, @IsCSLabel
-- The labels a split or merge made (VB_Label), to print.
select * from VB_Label where ID in (select pl.Label_ID from PrintLabel pl join Print p on p.ID = pl.Print_ID join MoveType mt on mt.ID = p.MoveType_ID
    where p.Number = @Number and mt.Code = @MoveTypeCode) order by Code;
