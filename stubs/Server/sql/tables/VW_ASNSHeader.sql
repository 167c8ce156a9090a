-- Ship notices: SOHeader_ID, the sales order they ship.
create view VW_ASNSHeader as select h.*, h.LinkOrder_ID as SOHeader_ID from VW_OrderHeader h;
