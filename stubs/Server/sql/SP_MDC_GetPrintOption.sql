-- SP_MDC_GetPrintOption @LabelSpec, @SiteCode, @PartCode, @FuncID, @EOID
-- How a screen (@FuncID) prints a kind of label (@LabelSpec) at a site, for any part or for @PartCode: one row per printer
-- (MDC_PrintOption: FormatCode, PrinterName, PrintWay, PrintQty, PrintType, ReportID), then the lines of those formats in order.
select FormatCode, PrinterName, PrintWay, PrintQty, PrintType, ReportID from MDC_PrintOption
    where FuncID = @FuncID and LabelSpec = @LabelSpec and SiteCode = @SiteCode and ifnull(PartCode, '') in ('', @PartCode);
select d.* from WMS_FormatDetail d where d.FormatCode in (select FormatCode from MDC_PrintOption
    where FuncID = @FuncID and LabelSpec = @LabelSpec and SiteCode = @SiteCode and ifnull(PartCode, '') in ('', @PartCode))
    order by d.FormatCode, d.Line, d.Sort;
