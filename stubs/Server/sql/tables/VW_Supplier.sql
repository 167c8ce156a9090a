create view VW_Supplier as select ID, Code, Name, Code as Partner_Code, Name as Partner_Name, SupplierType_Code from Partner where PartnerType = 'Supplier';
