create view Customer as select ID, Code, Name, ID as Partner_ID from Partner where PartnerType = 'Customer';
