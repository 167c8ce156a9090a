create view VW_FormatPart as select * from FormatPart;
