create view VW_LabelStatus as select * from LabelStatus;
