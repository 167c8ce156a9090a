create view VW_PrintLabel as select pl.*, l.Code as LabelCode from PrintLabel pl left join Label l on l.ID = pl.Label_ID;
