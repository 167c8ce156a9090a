-- The lines of movement orders (FrmOrderLabelMasterTL): MoveTypeCode is the order's type, LinkOrder_* the order; columns as VW_OrderLabelMaster_WO.
create view VW_OrderLabelMaster_TransDetail as select w.*, w.OrderType_Code as MoveTypeCode, w.OrderHeader_ID as LinkOrder_ID,
    w.Number as LinkOrder_Number, oh.ReqDate from VW_OrderLabelMaster_WO w join OrderHeader oh on oh.ID = w.OrderHeader_ID;
