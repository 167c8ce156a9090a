-- SP_MES_GetScatterOrder @Launch, @WorkStation
-- The tickets of a work station in the statuses the screen launches (Launch: a comma list).
select * from VW_MES_ScatterOrder where WorkStationCode = @WorkStation and IsDelete = 0
    and instr(',' || @Launch || ',', ',' || ScatterOrderStatus || ',') > 0
order by Number;
