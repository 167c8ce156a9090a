-- The business partners as the modules' master data names them (PartnerType Supplier, Customer), from Partner.
create view MDC_Partner as select ID, Code as PartnerCode, Name as PartnerName, PartnerType, 0 as IsDelete, 1 as IsEnable from Partner;
