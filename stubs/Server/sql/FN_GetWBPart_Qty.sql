-- FN_GetWBPart_Qty @LinkOrder_ID, @Qty
-- The materials (WB lines) of a work order for @Qty of its product (its WO line): each line's quantity in proportion.
select od.OrderHeader_ID, od.Part_ID, p.Code as Part_Code, p.Name as Part_Name, round(od.Qty * @Qty / wo.Qty, 4) as Qty, od.Line, od.UM, od.Remark, od.Type
from OrderDetail od join Part p on p.ID = od.Part_ID join OrderDetail wo on wo.OrderHeader_ID = od.OrderHeader_ID and wo.Type = 'WO' and wo.Qty > 0
where od.OrderHeader_ID = @LinkOrder_ID and od.Type = 'WB' and od.IsEnable = 1 order by od.Line;
