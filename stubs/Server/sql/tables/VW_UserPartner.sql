create view VW_UserPartner as select * from UserPartner;
