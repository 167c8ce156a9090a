/*
 * Generic grid row with fixed slots: text (S1 to S23), float (I1 to I5), DateTime (D1 to D5) and
 * bool (B1 to B5). Every setter passes its backing field by ref to SetProperty of BaseViewModel,
 * and every getter only returns its field. Nothing here gives any slot a meaning; that is left to
 * whoever fills and binds the row. Each slot is a separate field and property, so adding a slot
 * means adding both and picking the next free number.
 */
using System;
using Xamarin.Forms;

namespace JALRANO.Core
{
    /// <summary>
    /// Grid通用数据框架
    /// </summary>
    public class GridModel : BaseViewModel<GridModel>
    {
        #region GTN_Text
        /// <summary>
        /// S1
        /// </summary>
        private string _s1;
        /// <summary>
        /// S2
        /// </summary>
        private string _s2;
        /// <summary>
        /// S3
        /// </summary>
        private string _s3;
        /// <summary>
        /// S4
        /// </summary>
        private string _s4;
        /// <summary>
        /// S5
        /// </summary>
        private string _s5;
        /// <summary>
        /// S6
        /// </summary>
        private string _s6;
        /// <summary>
        /// S7
        /// </summary>
        private string _s7;
        /// <summary>
        /// S8
        /// </summary>
        private string _s8;
        /// <summary>
        /// S9
        /// </summary>
        private string _s9;
        /// <summary>
        /// S10
        /// </summary>
        private string _s10;
        /// <summary>
        /// S11
        /// </summary>
        private string _s11;
        /// <summary>
        /// S12
        /// </summary>
        private string _s12;
        /// <summary>
        /// S13
        /// </summary>
        private string _s13;
        /// <summary>
        /// S14
        /// </summary>
        private string _s14;
        /// <summary>
        /// S15
        /// </summary>
        private string _s15;
        /// <summary>
        /// S16
        /// </summary>
        private string _s16;
        /// <summary>
        /// S17
        /// </summary>
        private string _s17;
        /// <summary>
        /// S18
        /// </summary>
        private string _s18;
        /// <summary>
        /// S19
        /// </summary>
        private string _s19;
        #endregion

        #region GTN_Float
        /// <summary>
        /// I1
        /// </summary>
        private float _i1 = 0;
        /// <summary>
        /// I2
        /// </summary>
        private float _i2 = 0;
        /// <summary>
        /// I3
        /// </summary>
        private float _i3 = 0;
        /// <summary>
        /// I4
        /// </summary>
        private float _i4 = 0;
        /// <summary>
        /// I5
        /// </summary>
        private float _i5 = 0;
        #endregion

        #region GTN_DateTime
        /// <summary>
        /// D1
        /// </summary>
        private System.DateTime _d1;
        /// <summary>
        /// D2
        /// </summary>
        private System.DateTime _d2;
        /// <summary>
        /// D3
        /// </summary>
        private System.DateTime _d3;
        /// <summary>
        /// D4
        /// </summary>
        private System.DateTime _d4;
        /// <summary>
        /// D5
        /// </summary>
        private System.DateTime _d5;
        #endregion

        #region GTN_BIt
        /// <summary>
        /// B1
        /// </summary>
        private bool _b1 = false;
        /// <summary>
        /// B2
        /// </summary>
        private bool _b2 = false;
        /// <summary>
        /// B3
        /// </summary>
        private bool _b3 = false;
        /// <summary>
        /// B4
        /// </summary>
        private bool _b4 = false;
        /// <summary>
        /// B5
        /// </summary>
        private bool _b5 = false;
        #endregion
        /// <summary>
        /// Sets nothing: strings start null, floats 0, DateTimes at default(DateTime) and bools
        /// false, from initializers and type defaults.
        /// </summary>
        public GridModel()
        {
        }

        #region GTN_Text

        /// <summary>
        /// Text slots may be null, so anything reading S1 to S23 has to allow for it.
        /// </summary>
        public string S1
        {
            // The getter returns the field with no conversion, so an empty string and null stay
            // distinct.
            get { return _s1; }
            // The field goes by ref so SetProperty can write it in place; a plain assignment here
            // would skip whatever SetProperty does.
            set { SetProperty(ref _s1, value); }
        }

        public string S2
        {
            get { return _s2; }
            set { SetProperty(ref _s2, value); }
        }

        public string S3
        {
            get { return _s3; }
            set { SetProperty(ref _s3, value); }
        }

        public string S4
        {
            get { return _s4; }
            set { SetProperty(ref _s4, value); }
        }

        public string S5
        {
            get { return _s5; }
            set { SetProperty(ref _s5, value); }
        }

        public string S6
        {
            get { return _s6; }
            set { SetProperty(ref _s6, value); }
        }

        public string S7
        {
            get { return _s7; }
            set { SetProperty(ref _s7, value); }
        }

        public string S8
        {
            get { return _s8; }
            set { SetProperty(ref _s8, value); }
        }

        public string S9
        {
            get { return _s9; }
            set { SetProperty(ref _s9, value); }
        }

        public string S10
        {
            get { return _s10; }
            set { SetProperty(ref _s10, value); }
        }

        public string S11
        {
            get { return _s11; }
            set { SetProperty(ref _s11, value); }
        }

        public string S12
        {
            get { return _s12; }
            set { SetProperty(ref _s12, value); }
        }

        public string S13
        {
            get { return _s13; }
            set { SetProperty(ref _s13, value); }
        }

        public string S14
        {
            get { return _s14; }
            set { SetProperty(ref _s14, value); }
        }

        public string S15
        {
            get { return _s15; }
            set { SetProperty(ref _s15, value); }
        }

        public string S16
        {
            get { return _s16; }
            set { SetProperty(ref _s16, value); }
        }

        public string S17
        {
            get { return _s17; }
            set { SetProperty(ref _s17, value); }
        }

        public string S18
        {
            get { return _s18; }
            set { SetProperty(ref _s18, value); }
        }

        /// <summary>
        /// S19 closes this region but not the text slots: S20 to S23 are declared after the bool
        /// region, with their fields at the end of the class.
        /// </summary>
        public string S19
        {
            get { return _s19; }
            set { SetProperty(ref _s19, value); }
        }


        #endregion

        #region GTN_Float

        public float I1
        {
            // Starts at 0 from the explicit initializer, the same as the float default.
            get { return _i1; }
            // A float keeps about seven significant digits, so whole numbers above 16777216 can
            // round. Assigning 16777217 stores 16777216, and 0.1 is held as the nearest binary
            // value.
            set { SetProperty(ref _i1, value); }
        }

        public float I2
        {
            get { return _i2; }
            set { SetProperty(ref _i2, value); }
        }

        public float I3
        {
            get { return _i3; }
            set { SetProperty(ref _i3, value); }
        }

        public float I4
        {
            get { return _i4; }
            set { SetProperty(ref _i4, value); }
        }

        /// <summary>
        /// I5 is the last numeric slot; there is no I6.
        /// </summary>
        public float I5
        {
            get { return _i5; }
            set { SetProperty(ref _i5, value); }
        }
        #endregion
        #region GTN_DateTime

        /// <summary>
        /// DateTime is a value type, so an unset D slot reads as default(DateTime),
        /// DateTime.MinValue, and cannot be told apart from that value having been assigned.
        /// </summary>
        public System.DateTime D1
        {
            get { return _d1; }
            set { SetProperty(ref _d1, value); }
        }

        public System.DateTime D2
        {
            get { return _d2; }
            set { SetProperty(ref _d2, value); }
        }

        public System.DateTime D3
        {
            get { return _d3; }
            set { SetProperty(ref _d3, value); }
        }

        public System.DateTime D4
        {
            get { return _d4; }
            set { SetProperty(ref _d4, value); }
        }

        public System.DateTime D5
        {
            get { return _d5; }
            set { SetProperty(ref _d5, value); }
        }
        #endregion
        #region GTN_BIt

        /// <summary>
        /// Bool slots are non-nullable, so false stands both for unset and for explicitly false.
        /// </summary>
        public bool B1
        {
            get { return _b1; }
            set { SetProperty(ref _b1, value); }
        }

        public bool B2
        {
            get { return _b2; }
            set { SetProperty(ref _b2, value); }
        }

        public bool B3
        {
            get { return _b3; }
            set { SetProperty(ref _b3, value); }
        }

        public bool B4
        {
            get { return _b4; }
            set { SetProperty(ref _b4, value); }
        }

        public bool B5
        {
            get { return _b5; }
            set { SetProperty(ref _b5, value); }
        }
        #endregion

        /// <summary>
        /// Declared outside the GTN_Text region, but it works the same as S1 to S19.
        /// </summary>
        public string S20
        {
            // Returns _s20, whose field is declared at the bottom of the class.
            get { return _s20; }
            set { SetProperty(ref _s20, value); }
        }

        public string S21
        {
            get { return _s21; }
            set { SetProperty(ref _s21, value); }
        }

        public string S22
        {
            get { return _s22; }
            set { SetProperty(ref _s22, value); }
        }

        /// <summary>
        /// S23 is the highest text slot, making 23 in all.
        /// </summary>
        public string S23
        {
            get { return _s23; }
            set { SetProperty(ref _s23, value); }
        }
        /// <summary>
        /// Backing fields for S20 to S23 sit after their properties. C# allows this, since member
        /// order in a class does not affect access.
        /// </summary>
        private string _s20;
        private string _s21;
        private string _s22;
        private string _s23;
    }
}
