-- Each production line with its latest shift (if any; ProcessOrderType Open or Close), as VW_MES_WorkStationStatus is a station's.
create view VW_MES_ProduceLineStatus as select pl.ProduceLineCode, pl.ProduceLineName, pl.SiteCode, po.ID as ProcessOrderID, po.ProcessDate,
    po.ShiftCode, sh.ShiftName, po.ProcessOrderType
    from MDC_ProduceLine pl
    left join MES_ProcessOrder po on po.ID = (select ID from MES_ProcessOrder where WorkStationCode = pl.ProduceLineCode order by CreateDate desc, rowid desc limit 1)
    left join MDC_Shift sh on sh.ShiftCode = po.ShiftCode and sh.SiteCode = pl.SiteCode;
