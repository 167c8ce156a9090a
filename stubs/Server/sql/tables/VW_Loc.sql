create view VW_Loc as select * from Loc;
