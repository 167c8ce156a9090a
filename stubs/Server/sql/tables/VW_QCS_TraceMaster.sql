create view VW_QCS_TraceMaster as select * from QCS_TraceMaster;
