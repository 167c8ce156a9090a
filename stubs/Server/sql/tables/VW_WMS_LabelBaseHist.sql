-- The inspections of a label, as the model history tab reads them.
create view VW_WMS_LabelBaseHist as select i.LabelID, i.Number as S1, i.Status as S2, i.PartCode as S3, p.UnitName as S4, i.Lot as S5,
    i.Ref as S6, i.SupplierCode as S7, i.ProduceLineCode as S8, i.ShiftCode as S9, i.Remark as S10, i.InspectQty as I1, 0 as I2,
    i.LATQty as I3, i.CreateDate as D1, i.UpdateDate as D2, i.CreateDate as D3
    from QCS_InspectMaster i left join MDC_Part p on p.PartCode = i.PartCode;
