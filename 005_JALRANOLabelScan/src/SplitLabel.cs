/*
 * Holds one split label as bindable values: the order header number, the site code and name, the
 * part code and name, the label code and the quantity. Each setter passes its value to the
 * inherited SetProperty, with no checks or derived values. Strings stay null and the quantity
 * stays 0 until they are set, because the class has no constructor logic.
 */
using JALRANO.Core;

namespace JALRANO.LabelScan
{
    /// <summary>
    /// 拆分标签
    /// </summary>
    public class SplitLabel : BaseViewModel<SplitLabel>
    {
        string _OrderHeader_Number;
        public string OrderHeader_Number
        {
            set
            {
                SetProperty(ref _OrderHeader_Number, value);
            }
            get { return _OrderHeader_Number; }
        }

        string _Site_Code;
        public string Site_Code
        {
            set
            {
                SetProperty(ref _Site_Code, value);
            }
            get { return _Site_Code; }
        }

        string _Site_Name;
        public string Site_Name
        {
            set
            {
                SetProperty(ref _Site_Name, value);
            }
            get { return _Site_Name; }
        }

        string _Part_Code;
        public string Part_Code
        {
            set
            {
                SetProperty(ref _Part_Code, value);
            }
            get { return _Part_Code; }
        }

        string _Part_Name;
        public string Part_Name
        {
            set
            {
                SetProperty(ref _Part_Name, value);
            }
            get { return _Part_Name; }
        }
        string _Label_Code;
        public string Label_Code
        {
            set
            {
                SetProperty(ref _Label_Code, value);
            }
            get { return _Label_Code; }
        }
        /// <summary>
        /// Decimal, like the quantities on PIDLabel, whereas SplitMergeLabel keeps its quantities
        /// as float.
        /// </summary>
        decimal _Qty;
        public decimal Qty
        {
            set
            {
                SetProperty(ref _Qty, value);
            }
            get { return _Qty; }
        }

    }
}
