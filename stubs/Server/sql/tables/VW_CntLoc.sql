-- A count sheet's locations; the step a line may take on (OperationTitle) and back (OperationBackTitle) by its SetCntStatus status.
create view VW_CntLoc as
select cl.ID, h.ID as CntHeader_ID, h.Number as CntHeader_Number, cl.Status, s.ID as Site_ID, s.Code as Site_Code, s.Name as Site_Name,
    l.ID as Loc_ID, l.Code as Loc_Code, l.Name as Loc_Name, w.Code as WH_Code, w.Name as WH_Name,
    i.Code as InventoryStatus_Code, i.Name as InventoryStatus_Name, cl.Msg,
    case cl.Status when '0' then '开始盘点' when '1' then '完成盘点' when '2' then '审核' end as OperationTitle,
    case cl.Status when '1' then '取消盘点' when '2' then '重新盘点' end as OperationBackTitle,
    cl.UpdateUser, cl.UpdateDate
from CntLoc cl join CntHeader h on h.ID = cl.CntHeader_ID join SYS_Site s on s.ID = h.Site_ID join Loc l on l.ID = cl.Loc_ID
    left join WH w on w.ID = l.WH_ID left join InventoryStatus i on i.ID = l.InventoryStatus_ID;
