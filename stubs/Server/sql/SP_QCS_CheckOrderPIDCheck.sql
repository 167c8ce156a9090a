-- SP_QCS_CheckOrderPIDCheck @ID, @CheckValue, @PartTarckMethodVal, @CheckResult, @UserID
-- The check orders' families (成品, 来料, 入库, 出货检验, 专检) and 巡检: a check item (@ID) gets its value, its track value (专检 and
-- 巡检 send one, the others '') and its result (@CheckResult: 'True' or 'False', as the client judged it by the item's rule); the
-- product's check and its order close when their items are done (MES_PatrolOrderDetailPIDCheck's trigger). Refused (one table:
-- States 1, Value, Msg, the text taking the value, Value, States): no such item, a closed check, an empty value. Else two tables:
-- the order's status and counts, the item's status and result (IsEndDate: the product's check is done); the item.
drop table if exists temp.CheckItem;
create temp table CheckItem as select i.ID, i.MID as CheckID, c.MID as OrderID,
    case when i.ID is null then 'NotExistCheckItem' when c.CheckStatus <> 'Checking' then 'CheckOrderClosed'
        when ifnull(@CheckValue, '') = '' then 'CheckValueEmpty' end as Msg
    from (select 1) left join MES_PatrolOrderDetailPIDCheck i on i.ID = @ID left join MES_PatrolOrderDetailPID c on c.ID = i.MID;
select 1 as States, ifnull(@CheckValue, '') as Value, Msg from CheckItem where Msg is not null;
-- return if any rows
update MES_PatrolOrderDetailPIDCheck set CheckValue = @CheckValue, CheckResult = (@CheckResult = 'True'), PartTarckMethodVal = @PartTarckMethodVal,
    EndDate = getdate(), UpdateUser = @UserID
    where ID = @ID;
select 'CheckValueSaved' as Msg, o.CheckStatus as MCheckStatus, case when i.EndDate is null then 'Checking' else 'Checked' end as CheckStatus,
    o.CheckOrderQty, o.CheckOrderQty as CheckQty, o.OKQty, o.NGQty, 0 as IsBeginDate, c.BeginDate, c.CheckStatus = 'Checked' as IsEndDate, i.CheckResult
    from CheckItem s join MES_PatrolOrderDetailPIDCheck i on i.ID = s.ID join MES_PatrolOrderDetailPID c on c.ID = s.CheckID
    join VW_QCS_CheckOrder o on o.ID = s.OrderID;
select * from MES_PatrolOrderDetailPIDCheck where ID = @ID;
