create view VW_PackLabels as select * from VW_PackInLabels;
