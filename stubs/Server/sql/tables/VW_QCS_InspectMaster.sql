-- Inspections with IsPass as 0/1 and InspectPass the state of their trace record (list box InspectPass).
create view VW_QCS_InspectMaster as select m.ID, m.TraceMasterID, m.Number,
    case when m.IsPass in (1, '1', 'True', 'true') then 1 else 0 end as IsPass, m.Status, m.PartCode, m.Version, m.CompanyCode, m.Remark,
    m.Lot, m.Ref, m.ProduceLineCode, m.ShiftCode, m.LabelID, m.PID, m.SupplierCode, ifnull(t.IsPass, '0') as InspectPass, m.InspectQty,
    m.LATQty, m.CreateUser, m.CreateDate, m.UpdateUser, m.UpdateDate
    from QCS_InspectMaster m left join QCS_TraceMaster t on t.ID = m.TraceMasterID;
