-- SP_MES_ProcessCheckOrderDetail @CheckOrderDetailID, @CheckValue, @PartTarckMethodVal, @IsCheck, @UserID, @Flag
-- 工序检验: a check item (@CheckOrderDetailID) gets its value and result (@IsCheck: 'True' or 'False', as the client judged it by the item's rule); the
-- check counts its items and closes when they are done (MES_CheckOrderDetail's trigger). Refused (one table: States 1, Value, Msg, the
-- text taking the value, Value, States): no such item, a closed check, an empty value. Else two tables: the check's status and counts
-- (IsEndDate: the check is done); the item.
drop table if exists temp.CheckItem;
create temp table CheckItem as select i.ID, i.MID as CheckID,
    case when i.ID is null then 'NotExistCheckItem' when c.CheckStatus <> 'Checking' then 'CheckOrderClosed'
        when ifnull(@CheckValue, '') = '' then 'CheckValueEmpty' end as Msg
    from (select 1) left join MES_CheckOrderDetail i on i.ID = @CheckOrderDetailID left join MES_CheckOrder c on c.ID = i.MID;
select 1 as States, ifnull(@CheckValue, '') as Value, Msg from CheckItem where Msg is not null;
-- return if any rows
update MES_CheckOrderDetail set CheckValue = @CheckValue, CheckResult = (@IsCheck = 'True'), PartTarckMethodVal = @PartTarckMethodVal, EndDate = getdate(), UpdateUser = @UserID
    where ID = @CheckOrderDetailID;
select 'CheckValueSaved' as Msg, c.CheckStatus, c.OKQty, c.NGQty, 0 as IsBeginDate, c.BeginDate, c.CheckStatus = 'Checked' as IsEndDate, c.CheckResult
    from CheckItem s join MES_CheckOrder c on c.ID = s.CheckID;
select * from MES_CheckOrderDetail where ID = @CheckOrderDetailID;
