using Xamarin.Forms;

namespace JALRANO.LabelCnt
{
    /// <summary>
    /// 盘点库位: one location of a count sheet (a row of VW_CntLoc), with the step it may take on and back.
    /// </summary>
    public class CntLoc
    {
        public string ID { get; set; }
        /// <summary>盘点单号</summary>
        public string CntHeader_Number { get; set; }
        /// <summary>状态 (SetCntStatus)</summary>
        public string Status { get; set; }
        public Color StatusColor { get; set; }
        public string Site_Code { get; set; }
        public string Site_Name { get; set; }
        public string Loc_Code { get; set; }
        public string Loc_Name { get; set; }
        public string WH_Code { get; set; }
        public string WH_Name { get; set; }
        public string InventoryStatus_Code { get; set; }
        public string InventoryStatus_Name { get; set; }
        public string Msg { get; set; }
        public bool IsOperationVisible { get; set; }
        public string OperationTitle { get; set; }
        public bool IsOperationBackVisible { get; set; }
        public string OperationBackTitle { get; set; }
    }
}
