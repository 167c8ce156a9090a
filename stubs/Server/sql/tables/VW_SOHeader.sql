-- Sales orders: the customer is the order's partner.
create view VW_SOHeader as select h.*, h.Partner_Code as Customer_Code, h.Partner_Name as Customer_Name from VW_OrderHeader h;
