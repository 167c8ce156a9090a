create view VW_MES_ExecutiveOrder as select eo.*, p.Name as PartName, p.Spec as PartSpec, s.Name as SiteName
    from MES_ExecutiveOrder eo left join Part p on p.Code = eo.PartCode left join SYS_Site s on s.Code = eo.SiteCode;
