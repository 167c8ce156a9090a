create view VW_Code as select * from Code;
