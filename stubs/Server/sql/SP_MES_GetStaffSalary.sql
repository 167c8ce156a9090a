-- SP_MES_GetStaffSalary @StaffCode
-- A staff member (Table) and the tickets of his reports not revoked (Table1): the good pieces (Qty) and the piece price of their part and step (PriceCost).
-- answer every result set
select st.StaffCode, st.StaffName, st.SiteCode, s.SiteName, st.DepartmentCode, st.DepartmentName
    from VW_MDC_Staff st left join MDC_Site s on s.SiteCode = st.SiteCode where st.StaffCode = @StaffCode and st.IsDelete = 0;
select so.ID, so.Number, so.ScatterOrderStatus, so.PartCode, so.PartName, so.PartSpec, so.SiteCode, so.SiteName, so.WorkStationCode,
    so.WorkStationName, so.CreateDate, so.ProcessStep, so.ProcessStepCode, so.ProcessStepName, so.ProcessType, so.ProcessType as ProcessTypeName,
    sum(d.IsProductQty) as Qty, ifnull(pp.Price, 0) as PriceCost, pp.PriceMode
    from MES_Submitted s join MES_SubmittedDetail d on d.MID = s.ID and d.IsDelete = 0 join VW_MES_ScatterOrder so on so.Number = s.ScatterOrderNumber
    left join MES_PiecePrice pp on pp.PartCode = so.PartCode and pp.ProcessStepCode = so.ProcessStepCode
    where s.StaffCode = @StaffCode and s.ProcessStatus <> 'Remove' and s.IsDelete = 0
    group by so.ID order by so.Number;
