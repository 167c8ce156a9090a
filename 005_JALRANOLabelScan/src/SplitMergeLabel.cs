/*
 * Holds one split or merge label record as bindable values: the site, the source and target
 * locations, the part, the new and old label codes with their quantities, lot, unit, number, move
 * type, and who updated it and when. Each setter passes its value to the inherited SetProperty,
 * and no property depends on another. The constructor sets nothing, so a new instance has null
 * strings, quantities of 0, IsEnable false and UpdateTime equal to DateTime.MinValue. The System
 * import is there for DateTime.
 */
using System;
using JALRANO.Core;

namespace JALRANO.LabelScan
{
    public class SplitMergeLabel : BaseViewModel<SplitMergeLabel>
    {
        private string id;
        public string ID
        {
            set
            {
                SetProperty(ref id, value);
            }
            get { return id; }
        }

        private string site_code;
        public string Site_Code
        {
            set
            {
                SetProperty(ref site_code, value);
            }
            get { return site_code; }
        }

        private string site_name;
        public string Site_Name
        {
            set
            {
                SetProperty(ref site_name, value);
            }
            get { return site_name; }
        }

        private string loc_code;
        public string Loc_Code
        {
            set
            {
                SetProperty(ref loc_code, value);
            }
            get { return loc_code; }
        }

        private string loc_name;
        public string Loc_Name
        {
            set
            {
                SetProperty(ref loc_name, value);
            }
            get { return loc_name; }
        }

        /// <summary>
        /// The From fields describe the source location, and Loc_Code and Loc_Name describe the
        /// target.
        /// </summary>
        private string fromloc_code;
        public string FromLoc_Code
        {
            set
            {
                SetProperty(ref fromloc_code, value);
            }
            get { return fromloc_code; }
        }

        private string fromloc_name;
        public string FromLoc_Name
        {
            set
            {
                SetProperty(ref fromloc_name, value);
            }
            get { return fromloc_name; }
        }

        private string part_code;
        public string Part_Code
        {
            set
            {
                SetProperty(ref part_code, value);
            }
            get { return part_code; }
        }

        private string label_code;
        public string Label_Code
        {
            set
            {
                SetProperty(ref label_code, value);
            }
            get { return label_code; }
        }

        /// <summary>
        /// The label code before the change. It is paired with OldQty, while Label_Code goes with
        /// NewQty.
        /// </summary>
        private string oldlabel_code;
        public string OldLabel_Code
        {
            set
            {
                SetProperty(ref oldlabel_code, value);
            }
            get { return oldlabel_code; }
        }

        private string updateuser;
        public string UpdateUser
        {
            set
            {
                SetProperty(ref updateuser, value);
            }
            get { return updateuser; }
        }

        private string lot;
        public string Lot
        {
            set
            {
                SetProperty(ref lot, value);
            }
            get { return lot; }
        }

        private string um;
        public string UM
        {
            set
            {
                SetProperty(ref um, value);
            }
            get { return um; }
        }

        private string transheader_number;
        /// <summary>
        /// The backing field's name differs from the property's; code reaching the field directly
        /// must use transheader_number.
        /// </summary>
        public string Number
        {
            set
            {
                SetProperty(ref transheader_number, value);
            }
            get { return transheader_number; }
        }

        private float oldqty;
        /// <summary>
        /// Stored as float, unlike the decimal quantities on the other labels, so values converted
        /// between them can lose precision.
        /// </summary>
        public float OldQty
        {
            set
            {
                SetProperty(ref oldqty, value);
            }
            get { return oldqty; }
        }

        private float newqty;
        public float NewQty
        {
            set
            {
                SetProperty(ref newqty, value);
            }
            get { return newqty; }
        }

        private DateTime updatetime;
        /// <summary>
        /// A DateTime struct, never null. Unset, it is DateTime.MinValue rather than empty.
        /// </summary>
        public DateTime UpdateTime
        {
            set
            {
                SetProperty(ref updatetime, value);
            }
            get { return updatetime; }
        }

        private bool isenable;
        public bool IsEnable
        {
            set
            {
                SetProperty(ref isenable, value);
            }
            get { return isenable; }
        }

        private string movetype_code;
        /// <summary>
        /// 移动类型
        /// </summary>
        public string MoveType_Code
        {
            set
            {
                SetProperty(ref movetype_code, value);
            }
            get { return movetype_code; }
        }

        private string part_name;
        /// <summary>
        /// 产品名称
        /// </summary>
        public string Part_Name
        {
            set
            {
                SetProperty(ref part_name, value);
            }
            get { return part_name; }
        }

        /// <summary>
        /// Leaves every field at its default value; callers must fill the properties themselves.
        /// </summary>
        public SplitMergeLabel()
        {
        }
    }
}
