-- SP_MES_Submitted @Number, @UserID, @SubmitedStatus, @IsCreateSO
-- After a report (Number) is written: with IsCreateSO, the ticket ends at what it reported (Complete) and a new ticket
-- (<ticket>-<n>, at the same station, Register) carries the rest on. A complete ticket gets its end date. Answers the ticket (Value).
insert into MES_ScatterOrder (ID, Number, ExecutiveOrderID, ProcessStep, PartCode, Qty, ScatterOrderStatus, WorkStationID, DeviceCode,
        ToolingFixtureCode, SecurityStaffCode, ShiftGroup, OrderDate, CreateUser, CreateDate)
    select newid(), so.Number || '-' || (select count(*) + 1 from MES_ScatterOrder n where n.Number like so.Number || '-%'), so.ExecutiveOrderID,
        so.ProcessStep, so.PartCode, so.Qty - FN_MES_GetSubmittedCount(so.Number), 'Register', so.WorkStationID, so.DeviceCode,
        so.ToolingFixtureCode, so.SecurityStaffCode, so.ShiftGroup, getdate(), @UserID, getdate()
    from MES_ScatterOrder so join MES_Submitted s on s.ScatterOrderNumber = so.Number
    where s.Number = @Number and @IsCreateSO in ('True', '1', 1) and so.Qty > FN_MES_GetSubmittedCount(so.Number);
update MES_ScatterOrder set Qty = FN_MES_GetSubmittedCount(Number), ScatterOrderStatus = 'Complete'
    where Number = (select ScatterOrderNumber from MES_Submitted where Number = @Number) and @IsCreateSO in ('True', '1', 1);
update MES_ScatterOrder set EndDate = getdate() where ScatterOrderStatus = 'Complete' and EndDate is null
    and Number = (select ScatterOrderNumber from MES_Submitted where Number = @Number);
select ScatterOrderNumber as Value from MES_Submitted where Number = @Number;
