using JALRANO.Core;
using System;

namespace JALRANO.Order
{
    /// <summary>
    /// A line of an order (OrderDetail): the part, its quantity and unit, dates, sequence, remark and reason (Type). IsNew: not saved
    /// yet; IsUpdate: opened for editing.
    /// </summary>
    public class OrderDetail : BaseViewModel<OrderDetail>
    {
        int line;
        string part_code, part_name, um, remark, typename;
        decimal qty;
        bool isreasonvisiable;

        public string ID, OrderHeader_ID, Part_ID;
        public DateTime DueDate, ReqDate;
        public int Seq;
        public bool IsNew, IsUpdate;

        public int Line { get => line; set => SetProperty(ref line, value); }
        public string Part_Code { get => part_code; set => SetProperty(ref part_code, value); }
        public string Part_Name { get => part_name; set => SetProperty(ref part_name, value); }
        public decimal Qty { get => qty; set => SetProperty(ref qty, value); }
        public string UM { get => um; set => SetProperty(ref um, value); }
        public string Remark { get => remark; set => SetProperty(ref remark, value); }
        public string TypeName { get => typename; set => SetProperty(ref typename, value); }
        public string Type { get; set; }
        public bool IsReasonVisiable { get => isreasonvisiable; set => SetProperty(ref isreasonvisiable, value); }
    }
}
