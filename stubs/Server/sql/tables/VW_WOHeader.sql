-- Orders as the source of another (work orders): the order's ID as OrderHeader_ID, with its site, location and line.
create view VW_WOHeader as select oh.ID as OrderHeader_ID, oh.* from VW_OrderHeader oh;
