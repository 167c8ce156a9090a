-- The order lines of FrmOrderLabelQJList: as VW_OrderLabelMaster_WO.
create view VW_OrderLabelMaster_QJ as select * from VW_OrderLabelMaster_WO;
