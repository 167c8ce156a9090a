create view MDC_Part as select ID, Code as PartCode, Name as PartName, PartCate_Code as PartType, Spec as PartSpec, UM as UnitName, SNP,
    null as PartPicture, 0 as IsDelete, IsEnable from Part;
