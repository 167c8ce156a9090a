-- SP_MES_GetExecuteOrder @Launch, @ProduceLine
-- The tickets of the executive orders planned on a production line (PlanProduceLineCode) in the statuses the screen launches (Launch: a
-- comma list).
select * from VW_MES_ScatterOrder where ExecutiveOrderID in (select ID from MES_ExecutiveOrder where PlanProduceLineCode = @ProduceLine and IsDelete = 0)
    and IsDelete = 0 and instr(',' || @Launch || ',', ',' || ScatterOrderStatus || ',') > 0
order by Number;
