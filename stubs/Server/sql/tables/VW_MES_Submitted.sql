-- Reports with their ticket, part, site, quantities and the names of their maker and department.
create view VW_MES_Submitted as select s.*, so.ExecutiveOrderNumber, so.PartCode, so.PartName, so.PartSpec, so.SiteCode, so.SiteName,
    so.ProcessStepCode, so.ProcessStepName, so.ProcessType as ProcessTypeName, so.Qty as ScatterOrderQty, d.ProcessingQty, d.IsProductQty,
    d.NoProduct, dp.DepartmentName, u.Name as CreateUserName
    from MES_Submitted s join VW_MES_ScatterOrder so on so.Number = s.ScatterOrderNumber
    left join (select MID, sum(ProcessingQty) as ProcessingQty, sum(IsProductQty) as IsProductQty, sum(NoProduct) as NoProduct
        from MES_SubmittedDetail where IsDelete = 0 group by MID) d on d.MID = s.ID
    left join MDC_Staff st on st.StaffCode = s.StaffCode and st.SiteCode = so.SiteCode
    left join MDC_Department dp on dp.DepartmentCode = st.DepartmentCode and dp.SiteCode = so.SiteCode
    left join SYS_Users u on u.Code = s.CreateUser;
