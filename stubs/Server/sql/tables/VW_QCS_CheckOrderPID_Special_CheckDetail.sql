-- The check items of every product of a check order (MID: the order's ID), with the product and its counts.
create view VW_QCS_CheckOrderPID_Special_CheckDetail as select i.ID, c.PatrolOrderID as MID, c.PID, c.CheckQty, c.CheckQty as CheckOrderQty, c.OKQty,
    c.NGQty, i.Sort, i.DetailDesc, i.RuleType, i.TLLimit, i.TULimit, i.MatchingString, i.InputType, i.Unit, i.InputMethod, i.PresetParameter,
    i.CheckValue, i.CheckResult, i.PartTarckMethodVal, i.Note, i.BeginDate, i.EndDate
    from MES_PatrolOrderDetailPIDCheck i join VW_MES_PatrolOrderDetailPID c on c.ID = i.MID where i.IsDelete = 0;
