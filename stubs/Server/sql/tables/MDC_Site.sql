-- The sites as the modules' master data names them, from the Core's SYS_Site.
create view MDC_Site as select ID, Code as SiteCode, Name as SiteName, 0 as IsDelete, Code as CompanyCode from SYS_Site;
