create view VW_QCS_TraceMaster as select t.*, p.PartName from QCS_TraceMaster t left join MDC_Part p on p.PartCode = t.PartCode;
