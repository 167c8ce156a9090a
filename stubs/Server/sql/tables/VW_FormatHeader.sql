create view VW_FormatHeader as select * from FormatHeader;
