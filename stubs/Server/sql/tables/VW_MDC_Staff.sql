create view VW_MDC_Staff as select st.*, d.DepartmentName from MDC_Staff st
    left join MDC_Department d on d.DepartmentCode = st.DepartmentCode and d.SiteCode = st.SiteCode;
