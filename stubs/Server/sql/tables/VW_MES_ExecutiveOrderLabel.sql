create view VW_MES_ExecutiveOrderLabel as select l.*, eo.Number, eo.PartCode, p.Name as PartName, p.Spec as PartSpec, eo.SiteCode
    from MES_ExecutiveOrderLabel l join MES_ExecutiveOrder eo on eo.ID = l.MID left join Part p on p.Code = eo.PartCode;
