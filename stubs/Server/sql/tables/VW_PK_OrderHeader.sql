-- Picking orders: WONumber, the work order they pick for.
create view VW_PK_OrderHeader as select h.*, h.LinkOrder_Number as WONumber from VW_OrderHeader h;
