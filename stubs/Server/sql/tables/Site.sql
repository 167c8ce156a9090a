-- The sites under the name the label SQL joins them by, from the Core's SYS_Site.
create view Site as select ID, Code, Name from SYS_Site;
