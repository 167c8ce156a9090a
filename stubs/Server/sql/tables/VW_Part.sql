create view VW_Part as select p.*, p.Code as Part_Code, p.Name as Part_Name from Part p;
