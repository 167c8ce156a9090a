-- The PIDs taken out of their boxes.
create view VW_WMS_PID_Label_PackExtract_PR as select * from VW_WMS_PID_Label where Status = 'Extract';
