-- SP_GetPrintFormat @FuncID, @SiteCode, @PartCode
-- The label format of a function: the format its FormatCode setting names, else the part's format, else the default format.
-- One row a format line, in order: FormatCode, PrintQty (copies), PrintType ('Code': lines of label text, 'Report': the report
-- command), Line, Type (1: Content is text; else Content names a label column, shown with ShowFormat), Content, ShowFormat.
select h.Code as FormatCode, h.PrintQty, d.PrintType, d.Line, d.Type, d.Content, d.ShowFormat
from FormatDetail d join FormatHeader h on h.ID = d.FormatHeader_ID
where h.ID = (select ID from (select ID, 1 as k from FormatHeader where Code = (select Value from SYS_FuncD where FuncID = @FuncID and FuncType = 'FormatCode')
        union all select FormatHeader_ID, 2 from FormatPart where PartCode = @PartCode
        union all select ID, 3 from FormatHeader where IsDefault = 1) order by k limit 1)
order by d.Line, d.rowid;
