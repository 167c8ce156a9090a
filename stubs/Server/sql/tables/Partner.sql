-- Business partners: suppliers and customers (PartnerType), a supplier's type (SupplierType_Code, '40': consignment/VMI).
create table Partner (ID text primary key, Code text not null unique, Name text, PartnerType text not null, SupplierType_Code text);
