-- SP_PartnerLabelValidCustPart @Func_ID, @ToLocation, @LabelID, @CustLabelID, @User_Code, @Site_Code
-- Whether the customer's label is registered (then its extra codes are asked for: States 1), else States 0 with Msg CustLabelNotReg.
select case when cl.ID is null then 0 else 1 end as States, @CustLabelID as Value, case when cl.ID is null then 'CustLabelNotReg' else 'OK' end as Msg
from (select 1) left join Customer c on c.Code = @ToLocation left join Site s on s.Code = @Site_Code
    left join CustomerLabel cl on cl.Code = @CustLabelID and cl.Customer_ID = c.ID and cl.Site_ID = s.ID;
