-- FN_GetPartSNP @Part_Code, @Site_Code
-- The part's standard pack at the site, else the part's own.
select ifnull((select SNP from VW_PartSite where Part_Code = @Part_Code and Site_Code = @Site_Code), (select SNP from Part where Code = @Part_Code));
