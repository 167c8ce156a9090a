create view VW_OrderHeader as select oh.*, s.Code as Site_Code, s.Name as Site_Name, ot.Name as OrderType_Name, pr.Code as Partner_Code,
    pr.Name as Partner_Name, lk.Number as LinkOrder_Number, l.Name as Loc_Name
    from OrderHeader oh join SYS_Site s on s.ID = oh.Site_ID left join OrderType ot on ot.Code = oh.OrderType_Code
    left join Partner pr on pr.ID = oh.Partner_ID left join OrderHeader lk on lk.ID = oh.LinkOrder_ID
    left join Loc l on l.Code = oh.Loc_Code and l.Site_ID = oh.Site_ID;
