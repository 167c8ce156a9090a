create view MDC_Part as select ID, Code as PartCode, Name as PartName, PartCate_Code as PartType from Part;
