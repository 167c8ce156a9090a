create view VW_Label as select * from Label;
