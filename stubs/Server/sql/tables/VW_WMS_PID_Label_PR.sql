-- The PIDs packed (FrmPackListQry): in a box being filled or done.
create view VW_WMS_PID_Label_PR as select * from VW_WMS_PID_Label where Status in ('Open', 'Close');
