-- SP_PartnerLabelValid @Func_ID, @ToLocation, @LabelID, @CustLabelID, @User_Code, @IsValidCustomerLabelAgain, @CustParts, @ToSite
-- Matches the internal label with the label the customer @ToLocation registered at the site (CustomerLabel): it must be registered
-- for the same part, and (unless @IsValidCustomerLabelAgain) not matched before. Each check is kept in LabelValid. The row: Msg (OK,
-- CustLabelNotFound, PartNotMatch, CustLabelValided) and Value (the customer's label).
create temp table if not exists PartnerValid (Msg text);
delete from PartnerValid;
insert into PartnerValid select case when cl.ID is null then 'CustLabelNotFound' when ifnull(cl.Part_Code, '') <> ifnull(p.Code, '') then 'PartNotMatch'
        when ifnull(@IsValidCustomerLabelAgain, 0) in (0, '0', 'False', 'false')
            and exists (select 1 from LabelValid v where v.Partner_ID = c.Partner_ID and v.ScanText = @CustLabelID and v.IsSuccessed = 1) then 'CustLabelValided'
        else 'OK' end
from (select 1) left join Customer c on c.Code = @ToLocation left join Site s on s.Code = @ToSite
    left join CustomerLabel cl on cl.Code = @CustLabelID and cl.Customer_ID = c.ID and cl.Site_ID = s.ID
    left join Label l on l.Code = @LabelID left join Part p on p.ID = l.Part_ID;
insert into LabelValid (ID, Site_ID, Partner_ID, Label_ID, ScanText, IsSuccessed, Msg, UpdateUser, UpdateTime)
    select newid(), (select ID from Site where Code = @ToSite), (select Partner_ID from Customer where Code = @ToLocation),
        (select ID from Label where Code = @LabelID), @CustLabelID, case when Msg = 'OK' then 1 else 0 end, Msg, @User_Code, getdate() from PartnerValid;
select Msg, @CustLabelID as Value from PartnerValid;
