/*
 * A bindable label record used in three roles. LabelViewModel.Fill fills it from a VB_Label row.
 * LabelViewModel.BindTrans fills it as one transaction line from VW_TransLabel, adding the
 * document state and its color. In a split, IsEnable marks which rows may be edited. Every
 * property writes its field through SetProperty.
 */
using System;
using JALRANO.Core;
using Xamarin.Forms;

namespace JALRANO.LabelScan
{
    /// <summary>
    /// 标签: a row of VB_Label (LabelViewModel.BindRows), a transaction of the label (FrmLabelHist), or a row of a split.
    /// </summary>
    public class Label : BaseViewModel<Label>
    {
        /// <summary>
        /// Backing fields are empty until filled; both fill paths turn a missing column into an
        /// empty string.
        /// </summary>
        string id, code, um, part_code, part_name, lot, reff, line, loc_code, loc_name, labelstatus_name, remark, fifodate, site_code, site_name,
            labelcsinfo, pack_name, wh_code, wh_name, labelsource_name, transheader_number, ordertype_code, orderheader_number, movetype_code,
            supplier_code, customer_code, updateuser, fromloc_code, numberstatus;
        /// <summary>
        /// Quantity is a float here, while the move pages keep decimals in their own model.
        /// </summary>
        float qty;
        /// <summary>
        /// True by default, so a new row is editable unless marked as a source label.
        /// </summary>
        bool isenable = true;
        DateTime updatetime;
        Color numberstatuscolor;

        public string ID { get => id; set => SetProperty(ref id, value); }
        public string Code { get => code; set => SetProperty(ref code, value); }
        public float Qty { get => qty; set => SetProperty(ref qty, value); }
        public string UM { get => um; set => SetProperty(ref um, value); }
        public string Part_Code { get => part_code; set => SetProperty(ref part_code, value); }
        public string Part_Name { get => part_name; set => SetProperty(ref part_name, value); }
        public string Lot { get => lot; set => SetProperty(ref lot, value); }
        public string Ref { get => reff; set => SetProperty(ref reff, value); }
        public string Line { get => line; set => SetProperty(ref line, value); }
        public string Loc_Code { get => loc_code; set => SetProperty(ref loc_code, value); }
        public string Loc_Name { get => loc_name; set => SetProperty(ref loc_name, value); }
        public string LabelStatus_Name { get => labelstatus_name; set => SetProperty(ref labelstatus_name, value); }
        public string Remark { get => remark; set => SetProperty(ref remark, value); }
        /// <summary>In a split: false for the source labels, true for the rows the user may edit.</summary>
        public bool IsEnable { get => isenable; set => SetProperty(ref isenable, value); }
        public string FIFODate { get => fifodate; set => SetProperty(ref fifodate, value); }
        public string Site_Code { get => site_code; set => SetProperty(ref site_code, value); }
        public string Site_Name { get => site_name; set => SetProperty(ref site_name, value); }
        public string LabelCSInfo { get => labelcsinfo; set => SetProperty(ref labelcsinfo, value); }
        public string Pack_Name { get => pack_name; set => SetProperty(ref pack_name, value); }
        public string WH_Code { get => wh_code; set => SetProperty(ref wh_code, value); }
        public string WH_Name { get => wh_name; set => SetProperty(ref wh_name, value); }
        public string LabelSource_Name { get => labelsource_name; set => SetProperty(ref labelsource_name, value); }
        /// <summary>
        /// In a transaction row this holds the document number (column Number).
        /// </summary>
        public string TransHeader_Number { get => transheader_number; set => SetProperty(ref transheader_number, value); }
        public string OrderType_Code { get => ordertype_code; set => SetProperty(ref ordertype_code, value); }
        public string OrderHeader_Number { get => orderheader_number; set => SetProperty(ref orderheader_number, value); }
        public string MoveType_Code { get => movetype_code; set => SetProperty(ref movetype_code, value); }
        public string Supplier_Code { get => supplier_code; set => SetProperty(ref supplier_code, value); }
        public string Customer_Code { get => customer_code; set => SetProperty(ref customer_code, value); }
        public string UpdateUser { get => updateuser; set => SetProperty(ref updateuser, value); }
        /// <summary>
        /// Left at DateTime's default when the row has no usable time.
        /// </summary>
        public DateTime UpdateTime { get => updatetime; set => SetProperty(ref updatetime, value); }
        /// <summary>
        /// Only set by BindTrans; a VB_Label row leaves it empty.
        /// </summary>
        public string FromLoc_Code { get => fromloc_code; set => SetProperty(ref fromloc_code, value); }
        /// <summary>The state of the transaction's document (FrmTranLabel), shown on NumberStatusColor.</summary>
        public string NumberStatus { get => numberstatus; set => SetProperty(ref numberstatus, value); }
        /// <summary>
        /// Set together with NumberStatus: gray for cancelled, sea green for submitted, orange for
        /// not yet submitted.
        /// </summary>
        public Color NumberStatusColor { get => numberstatuscolor; set => SetProperty(ref numberstatuscolor, value); }
    }
}
