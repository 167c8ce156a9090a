-- An executive order's steps with the order's number, part and site; DeviceCode: the step's device group (none named here).
create view VW_MES_ExecutiveOrderRouting as select r.*, eo.Number, eo.PartCode, eo.SiteCode, null as DeviceCode, 0 as IsDelete
    from MES_ExecutiveOrderRouting r join MES_ExecutiveOrder eo on eo.ID = r.MID;
