-- SP_LabelCreate @Func_ID, @Number, @FuncType, @Effdate, @Loc, @PartCode, @PrintQty, @SNP, @User, @Lot, @Ref, @SupplierCode
-- Labels of a part (FrmCustomLabelPrint, _PD): PrintQty in labels of SNP each (the last one the rest), coded <Number>-<nnn>, at the
-- location's site (no location: the user's default site), status '0' (new). Refused when the part, the location or the supplier is
-- unknown. Results: States ('1' made, '0' refused); Msg (a message code); the labels made (Code, ID), left out when refused.
create temp table if not exists LabelCreate (States text, Msg text, Site_ID text, Part_ID text, Loc_ID text, SNP real, PrintQty real);
delete from LabelCreate;
insert into LabelCreate select null, case when not exists (select 1 from Part where Code = @PartCode) then 'NotPart'
        when ifnull(@Loc, '') <> '' and not exists (select 1 from Loc where Code = @Loc) then 'NotLoc'
        when ifnull(@SupplierCode, '') <> '' and not exists (select 1 from VW_Supplier where Code = @SupplierCode) then 'NotSupplier'
        when not (cast(@SNP as real) > 0 and cast(@PrintQty as real) > 0) then 'NotQty' else 'LabelCreated' end,
    ifnull((select Site_ID from Loc where Code = @Loc), (select us.Site_ID from SYS_UserSite us join SYS_Users u on u.ID = us.User_ID where u.Code = @User order by us.IsDefault desc)),
    (select ID from Part where Code = @PartCode), (select ID from Loc where Code = @Loc), cast(@SNP as real), cast(@PrintQty as real);
update LabelCreate set States = case when Msg = 'LabelCreated' then '1' else '0' end;
insert into Label (ID, Code, Number, FuncType, Site_ID, Part_ID, Loc_ID, Qty, SNP, Lot, Ref, EffDate, Supplier_Code, LabelStatus_ID, CreateUser, CreateDate)
    with recursive n(i) as (select 1 union all select i + 1 from n, LabelCreate c where c.States = '1' and i * c.SNP < c.PrintQty)
    select newid(), @Number || '-' || substr('00' || i, -3), @Number, @FuncType, c.Site_ID, c.Part_ID, c.Loc_ID, min(c.SNP, c.PrintQty - (i - 1) * c.SNP),
        c.SNP, @Lot, @Ref, @Effdate, nullif(@SupplierCode, ''), (select ID from LabelStatus where Code = '0'), @User, getdate()
    from n, LabelCreate c where c.States = '1';
select States from LabelCreate;
select Msg from LabelCreate;
select l.Code, l.ID from Label l, LabelCreate c where c.States = '1' and l.Number = @Number order by l.Code;
