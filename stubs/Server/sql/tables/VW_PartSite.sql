create view VW_PartSite as select ps.Site_ID, s.Code as Site_Code, s.Name as Site_Name, ps.Part_ID, p.Code as Part_Code, p.Name as Part_Name,
    p.Spec as Part_Spec, p.UM, ps.SNP, ps.SLoc, l.Name as SLoc_Name, ps.IsEnable
    from PartSite ps join Part p on p.ID = ps.Part_ID join SYS_Site s on s.ID = ps.Site_ID left join Loc l on l.Code = ps.SLoc and l.Site_ID = ps.Site_ID;
