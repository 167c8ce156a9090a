using JALRANO.Core;

namespace JALRANO.LabelScan
{
    /// <summary>
    /// A location bound to an order (a row of OrderLoc), as 008's FrmOrderLoc lists and removes them.
    /// </summary>
    public class Locs : BaseViewModel<Locs>
    {
        string id, loc_code;
        bool isdelete;

        public string ID { get => id; set => SetProperty(ref id, value); }
        public string Loc_Code { get => loc_code; set => SetProperty(ref loc_code, value); }
        /// <summary>Whether the row offers its remove button.</summary>
        public bool IsDelete { get => isdelete; set => SetProperty(ref isdelete, value); }
    }
}
