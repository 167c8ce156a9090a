-- Patrol orders (巡检单) are the check orders of CheckType Patrol.
create view VW_MES_PatrolOrder as select * from VW_QCS_CheckOrder where CheckType = 'Patrol';
