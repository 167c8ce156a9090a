-- Which format and printer a screen (FuncID) prints a label kind (LabelSpec) with, per site and optionally per part.
create table MDC_PrintOption (FuncID text not null, LabelSpec text not null, SiteCode text not null, PartCode text, FormatCode text not null,
    PrinterName text, PrintWay text, PrintQty integer not null default 1, PrintType text not null, ReportID text);
