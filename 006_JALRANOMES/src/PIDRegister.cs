/*
 * Holds the data for a PID registration form as two bindable classes: PIDRegisterDetail for one
 * registered row and PIDRegister for the header, its labels, its flags and its UI state. Every
 * property setter passes its backing field by reference to the SetProperty helper inherited from
 * BaseViewModel. Neither class holds any other logic, so whatever loads, validates or saves a
 * registration lives in the code that fills these objects. Much of the header comes in pairs: a
 * value property next to a string "Title" property. Nothing here keeps a pair in step, so setting
 * one never changes the other.
 */
using JALRANO.Core;
using System;
using Xamarin.Forms;

namespace JALRANO.MES
{
    /// <summary>
    /// PID注册单据身
    /// </summary>
    public class PIDRegisterDetail : BaseViewModel<PIDRegisterDetail>
    {
        #region Attributeds
        /// <summary>
        /// The constructor is empty, so a new row keeps C# defaults: every string property is null
        /// and Qty is 0 until the caller assigns it.
        /// </summary>
        public PIDRegisterDetail()
        {
        }

        /// <summary>
        /// The field is passed by ref to SetProperty, so changes should go through the property
        /// rather than the field, which would skip the inherited helper.
        /// </summary>
        string _id;
        /// <summary>
        /// 标识
        /// </summary>
        public string ID { get => _id; set => SetProperty(ref _id, value); }

        /// <summary>
        /// MID is a plain string here, and no code in these classes links it to PIDRegister.ID. Any
        /// master/detail link exists only if the caller puts the same value in both.
        /// </summary>
        string _mid;
        /// <summary>
        /// 主档ID
        /// </summary>
        public string MID { get => _mid; set => SetProperty(ref _mid, value); }

        /// <summary>
        /// Each detail row carries its own PID string, separate from the single PID property on the
        /// header class.
        /// </summary>
        string _pid;
        /// <summary>
        /// 已注册PID
        /// </summary>
        public string PID { get => _pid; set => SetProperty(ref _pid, value); }


        /// <summary>
        /// Qty is decimal here but int on PIDRegister, so moving a value between them needs an
        /// explicit conversion. Casting decimal 2.7 to int gives 2 because the fraction is dropped,
        /// and a value outside the int range throws OverflowException.
        /// </summary>
        decimal _qty;
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get => _qty; set => SetProperty(ref _qty, value); }

        /// <summary>
        /// PartCode and PartName match properties of the same name on PIDRegister, so they can be
        /// copied across directly.
        /// </summary>
        string _partcode;
        /// <summary>
        /// 料号編號
        /// </summary>
        public string PartCode { get => _partcode; set => SetProperty(ref _partcode, value); }

        /// <summary>
        /// PartPicture has no counterpart on the header class, so it exists only at row level.
        /// </summary>
        string _partPicture;
        /// <summary>
        /// 图号
        /// </summary>
        public string PartPicture { get => _partPicture; set => SetProperty(ref _partPicture, value); }

        string _partName;
        /// <summary>
        /// 料品名称
        /// </summary>
        public string PartName { get => _partName; set => SetProperty(ref _partName, value); }

        #endregion
    }

    /// <summary>
    /// PID注册单据
    /// </summary>
    public class PIDRegister : BaseViewModel<PIDRegister>
    {
        #region Attributeds
        /// <summary>
        /// The header's ID is independent of each detail row's ID, and neither class generates or
        /// checks it.
        /// </summary>
        string _id;
        /// <summary>
        /// 标识
        /// </summary>
        public string ID { get => _id; set => SetProperty(ref _id, value); }
        /// <summary>
        /// Number is a free string with no format enforced here.
        /// </summary>
        string _number;
        /// <summary>
        /// 注册单号
        /// </summary>
        public string Number { get => _number; set => SetProperty(ref _number, value); }
        /// <summary>
        /// IsMix is the first of seven flag pairs, each a bool value plus a string title.
        /// IsMixEnable, declared further down, is a separate flag rather than part of this pair.
        /// </summary>
        bool _isMix;
        /// <summary>
        /// 是否混合PID
        /// </summary>
        public bool IsMix { get => _isMix; set => SetProperty(ref _isMix, value); }
        /// <summary>
        /// The title is a display string only. Assigning IsMix leaves IsMixTitle unchanged, so any
        /// label change must be set by the caller.
        /// </summary>
        string _isMixTitle;
        /// <summary>
        /// 混合PID
        /// </summary>
        public string IsMixTitle { get => _isMixTitle; set => SetProperty(ref _isMixTitle, value); }

        /// <summary>
        /// IsND follows the same bool-plus-title pattern, as do IsGL, IsCPWD, IsJWGZ, IsZRGZ and
        /// IsTY below. All of these bools start as false.
        /// </summary>
        bool _IsND;
        /// <summary>
        /// 是否抽检
        /// </summary>
        public bool IsND { get => _IsND; set => SetProperty(ref _IsND, value); }
        string _IsNDTitle;
        /// <summary>
        /// 是否抽检
        /// </summary>
        public string IsNDTitle { get => _IsNDTitle; set => SetProperty(ref _IsNDTitle, value); }
        /// <summary>
        /// IsGL and IsGLTitle are another independent flag pair, with no value copied between them.
        /// </summary>
        bool _IsGL;
        /// <summary>
        /// 是否关联
        /// </summary>
        public bool IsGL { get => _IsGL; set => SetProperty(ref _IsGL, value); }
        string _IsGLTitle;
        /// <summary>
        /// 是否关联
        /// </summary>
        public string IsGLTitle { get => _IsGLTitle; set => SetProperty(ref _IsGLTitle, value); }
        /// <summary>
        /// IsCPWD and IsCPWDTitle pair the same way as the other flags.
        /// </summary>
        bool _IsCPWD;
        /// <summary>
        /// 是否成品外定点
        /// </summary>
        public bool IsCPWD { get => _IsCPWD; set => SetProperty(ref _IsCPWD, value); }
        string _IsCPWDTitle;
        /// <summary>
        /// 是否成品外定点
        /// </summary>
        public string IsCPWDTitle { get => _IsCPWDTitle; set => SetProperty(ref _IsCPWDTitle, value); }
        /// <summary>
        /// IsJWGZ pairs with IsJWGZTitle, with nothing deriving one from the other.
        /// </summary>
        bool _IsJWGZ;
        /// <summary>
        /// 是否j委外管制
        /// </summary>
        public bool IsJWGZ { get => _IsJWGZ; set => SetProperty(ref _IsJWGZ, value); }
        string _IsJWGZTitle;
        /// <summary>
        /// 是否j委外管制
        /// </summary>
        public string IsJWGZTitle { get => _IsJWGZTitle; set => SetProperty(ref _IsJWGZTitle, value); }
        /// <summary>
        /// These two backing fields are declared in the reverse order of the other pairs. Field
        /// order has no effect on behaviour, so the properties work the same way as their
        /// neighbours.
        /// </summary>
        string _IsZRGZTitle;
        bool _IsZRGZ;
        /// <summary>
        /// 是否自(客)
        /// </summary>
        public bool IsZRGZ { get => _IsZRGZ; set => SetProperty(ref _IsZRGZ, value); }
        /// <summary>
        /// 是否m(客)
        /// </summary>
        public string IsZRGZTitle { get => _IsZRGZTitle; set => SetProperty(ref _IsZRGZTitle, value); }
        /// <summary>
        /// IsTY and IsTYTitle are the last of the seven flag pairs.
        /// </summary>
        bool _IsTY;
        /// <summary>
        /// 是否通用
        /// </summary>
        public bool IsTY { get => _IsTY; set => SetProperty(ref _IsTY, value); }
        string _IsTYTitle;
        /// <summary>
        /// 是否通用
        /// </summary>
        public string IsTYTitle { get => _IsTYTitle; set => SetProperty(ref _IsTYTitle, value); }
        /// <summary>
        /// CheckGroup is stored as an unvalidated string.
        /// </summary>
        string _CheckGroup;
        /// <summary>
        /// 批导帳號序號
        /// </summary>
        public string CheckGroup { get => _CheckGroup; set => SetProperty(ref _CheckGroup, value); }
        /// <summary>
        /// CheckType is a string, so any set of allowed values is enforced outside this class.
        /// </summary>
        string _checkType;
        /// <summary>
        /// 检验类型
        /// </summary>
        public string CheckType { get => _checkType; set => SetProperty(ref _checkType, value); }
        /// <summary>
        /// Setting holds whatever string the caller assigns, and no other property here is derived
        /// from it.
        /// </summary>
        string _setting;
        /// <summary>
        /// 检验单号
        /// </summary>
        public string Setting { get => _setting; set => SetProperty(ref _setting, value); }
        /// <summary>
        /// The header keeps a single PID string, while the individual registered rows are
        /// PIDRegisterDetail objects held elsewhere.
        /// </summary>
        string _pid;
        /// <summary>
        /// 已注冊的PID
        /// </summary>
        public string PID { get => _pid; set => SetProperty(ref _pid, value); }
        /// <summary>
        /// PIDTitle is the label for the PID value, and PIDColor further down gives its color.
        /// </summary>
        string _pidtitle;
        /// <summary>
        /// 檢驗单號
        /// </summary>
        public string PIDTitle { get => _pidtitle; set => SetProperty(ref _pidtitle, value); }
        /// <summary>
        /// SaveIsEnabled starts as false, so anything bound to it stays disabled until the caller
        /// sets it true.
        /// </summary>
        bool _saveIsEnabled;
        /// <summary>
        /// 保存
        /// </summary>
        public bool SaveIsEnabled { get => _saveIsEnabled; set => SetProperty(ref _saveIsEnabled, value); }
        /// <summary>
        /// IsMixEnable also defaults to false and is separate from IsMix. One controls whether the
        /// flag can be edited, the other holds its value.
        /// </summary>
        bool _isMixEnable;
        /// <summary>
        /// 是否混合PID
        /// </summary>
        public bool IsMixEnable { get => _isMixEnable; set => SetProperty(ref _isMixEnable, value); }
        /// <summary>
        /// PartCode and PartName mirror the detail row's properties of the same name, and
        /// PartCodeTitle below is their label.
        /// </summary>
        string _partcode;
        /// <summary>
        /// 料號
        /// </summary>
        public string PartCode { get => _partcode; set => SetProperty(ref _partcode, value); }
        string _partName;
        /// <summary>
        /// 料號名稱
        /// </summary>
        public string PartName { get => _partName; set => SetProperty(ref _partName, value); }
        string _partcodetitle;
        /// <summary>
        /// 料號
        /// </summary>
        public string PartCodeTitle { get => _partcodetitle; set => SetProperty(ref _partcodetitle, value); }
        /// <summary>
        /// Remark is paired with RemarkTitle for its label and RemarkIsEnabled for whether it can
        /// be edited.
        /// </summary>
        string _remark;
        /// <summary>
        /// 备註
        /// </summary>
        public string Remark { get => _remark; set => SetProperty(ref _remark, value); }
        string _remarktitle;
        /// <summary>
        /// 备註
        /// </summary>
        public string RemarkTitle { get => _remarktitle; set => SetProperty(ref _remarktitle, value); }
        /// <summary>
        /// RemarkIsEnabled defaults to false until assigned.
        /// </summary>
        bool _remarkisenable;
        /// <summary>
        /// 是否可修改
        /// </summary>
        public bool RemarkIsEnabled { get => _remarkisenable; set => SetProperty(ref _remarkisenable, value); }
        /// <summary>
        /// ProcessRemarkTitle has no matching value property in this class, unlike RemarkTitle and
        /// Remark.
        /// </summary>
        string _processremarktitle;
        /// <summary>
        /// 异常原因
        /// </summary>
        public string ProcessRemarkTitle { get => _processremarktitle; set => SetProperty(ref _processremarktitle, value); }
        /// <summary>
        /// ScanMsg and Msg are two separate text slots, and MsgColor further down colors Msg.
        /// </summary>
        string _scanmsg;
        /// <summary>
        /// 扫描
        /// </summary>
        public string ScanMsg { get => _scanmsg; set => SetProperty(ref _scanmsg, value); }
        string _msg;
        /// <summary>
        /// 消息
        /// </summary>
        public string Msg { get => _msg; set => SetProperty(ref _msg, value); }
        /// <summary>
        /// SubmitTitle, CancelTitle and HistTitle are label strings only, with no commands or
        /// actions attached in this class.
        /// </summary>
        string _submittitle;
        /// <summary>
        /// 提交
        /// </summary>
        public string SubmitTitle { get => _submittitle; set => SetProperty(ref _submittitle, value); }
        string _canceltitle;
        /// <summary>
        /// 取消
        /// </summary>
        public string CancelTitle { get => _canceltitle; set => SetProperty(ref _canceltitle, value); }
        string _histtitle;
        /// <summary>
        /// 历史纪录
        /// </summary>
        public string HistTitle { get => _histtitle; set => SetProperty(ref _histtitle, value); }
        /// <summary>
        /// Color is the Xamarin.Forms value type, so assigning PIDColor or MsgColor copies the
        /// color rather than sharing a reference.
        /// </summary>
        Color _PIDColor;
        /// <summary>
        /// PID颜色
        /// </summary>
        public Color PIDColor { get => _PIDColor; set => SetProperty(ref _PIDColor, value); }
        Color _MsgColor;
        /// <summary>
        /// 消息颜色
        /// </summary>
        public Color MsgColor { get => _MsgColor; set => SetProperty(ref _MsgColor, value); }
        /// <summary>
        /// Key1 to Key15 are fifteen generic string slots, each matched by a Key1Title to
        /// Key15Title label further down. No meaning is assigned to any slot in this class.
        /// </summary>
        string _key1;
        /// <summary>
        /// Key1
        /// </summary>
        public string Key1 { get => _key1; set => SetProperty(ref _key1, value); }
        string _key2;
        /// <summary>
        /// Key2
        /// </summary>
        public string Key2 { get => _key2; set => SetProperty(ref _key2, value); }
        string _key3;
        /// <summary>
        /// Key3
        /// </summary>
        public string Key3 { get => _key3; set => SetProperty(ref _key3, value); }
        string _key4;
        /// <summary>
        /// Key4
        /// </summary>
        public string Key4 { get => _key4; set => SetProperty(ref _key4, value); }
        string _key5;
        /// <summary>
        /// Key5
        /// </summary>
        public string Key5 { get => _key5; set => SetProperty(ref _key5, value); }
        string _key6;
        /// <summary>
        /// Key6
        /// </summary>
        public string Key6 { get => _key6; set => SetProperty(ref _key6, value); }
        string _key7;
        /// <summary>
        /// Key7
        /// </summary>
        public string Key7 { get => _key7; set => SetProperty(ref _key7, value); }
        string _key8;
        /// <summary>
        /// Key8
        /// </summary>
        public string Key8 { get => _key8; set => SetProperty(ref _key8, value); }
        string _key9;
        /// <summary>
        /// Key9
        /// </summary>
        public string Key9 { get => _key9; set => SetProperty(ref _key9, value); }
        string _key10;
        /// <summary>
        /// Key10
        /// </summary>
        public string Key10 { get => _key10; set => SetProperty(ref _key10, value); }
        string _key11;
        /// <summary>
        /// Key11
        /// </summary>
        public string Key11 { get => _key11; set => SetProperty(ref _key11, value); }
        string _key12;
        /// <summary>
        /// Key12
        /// </summary>
        public string Key12 { get => _key12; set => SetProperty(ref _key12, value); }
        string _key13;
        /// <summary>
        /// Key13
        /// </summary>
        public string Key13 { get => _key13; set => SetProperty(ref _key13, value); }
        string _key14;
        /// <summary>
        /// Key14
        /// </summary>
        public string Key14 { get => _key14; set => SetProperty(ref _key14, value); }
        string _key15;
        /// <summary>
        /// Key15
        /// </summary>
        public string Key15 { get => _key15; set => SetProperty(ref _key15, value); }
        /// <summary>
        /// Key1Title to Key15Title are the labels for Key1 to Key15. The numbers must match when
        /// adding or renaming a slot, since nothing else links them.
        /// </summary>
        string _key1Title;
        /// <summary>
        /// Key1Title
        /// </summary>
        public string Key1Title { get => _key1Title; set => SetProperty(ref _key1Title, value); }
        string _key2Title;
        /// <summary>
        /// Key2Title
        /// </summary>
        public string Key2Title { get => _key2Title; set => SetProperty(ref _key2Title, value); }
        string _key3Title;
        /// <summary>
        /// Key3Title
        /// </summary>
        public string Key3Title { get => _key3Title; set => SetProperty(ref _key3Title, value); }
        string _key4Title;
        /// <summary>
        /// Key4Title
        /// </summary>
        public string Key4Title { get => _key4Title; set => SetProperty(ref _key4Title, value); }
        string _key5Title;
        /// <summary>
        /// Key5Title
        /// </summary>
        public string Key5Title { get => _key5Title; set => SetProperty(ref _key5Title, value); }
        string _key6Title;
        /// <summary>
        /// Key6Title
        /// </summary>
        public string Key6Title { get => _key6Title; set => SetProperty(ref _key6Title, value); }
        string _key7Title;
        /// <summary>
        /// Key7Title
        /// </summary>
        public string Key7Title { get => _key7Title; set => SetProperty(ref _key7Title, value); }
        string _key8Title;
        /// <summary>
        /// Key8Title
        /// </summary>
        public string Key8Title { get => _key8Title; set => SetProperty(ref _key8Title, value); }
        string _key9Title;
        /// <summary>
        /// Key9Title
        /// </summary>
        public string Key9Title { get => _key9Title; set => SetProperty(ref _key9Title, value); }
        string _key10Title;
        /// <summary>
        /// Key10Title
        /// </summary>
        public string Key10Title { get => _key10Title; set => SetProperty(ref _key10Title, value); }
        string _key11Title;
        /// <summary>
        /// Key11Title
        /// </summary>
        public string Key11Title { get => _key11Title; set => SetProperty(ref _key11Title, value); }
        string _key12Title;
        /// <summary>
        /// Key12Title
        /// </summary>
        public string Key12Title { get => _key12Title; set => SetProperty(ref _key12Title, value); }
        string _key13Title;
        /// <summary>
        /// Key13Title
        /// </summary>
        public string Key13Title { get => _key13Title; set => SetProperty(ref _key13Title, value); }
        string _key14Title;
        /// <summary>
        /// Key14Title
        /// </summary>
        public string Key14Title { get => _key14Title; set => SetProperty(ref _key14Title, value); }
        string _key15Title;
        /// <summary>
        /// Key15Title
        /// </summary>
        public string Key15Title { get => _key15Title; set => SetProperty(ref _key15Title, value); }

        /// <summary>
        /// CreateUser and CreateUserName are separate strings, and nothing fills the name from the
        /// account.
        /// </summary>
        string _createUser;
        /// <summary>
        /// 创建账户
        /// </summary>
        public string CreateUser { get => _createUser; set => SetProperty(ref _createUser, value); }

        string _createUserName;
        /// <summary>
        /// CreateUserName
        /// </summary>
        public string CreateUserName { get => _createUserName; set => SetProperty(ref _createUserName, value); }

        /// <summary>
        /// UpdateUser and UpdateUserName work the same way as the create pair, with no lookup
        /// between them.
        /// </summary>
        string _updateUser;
        /// <summary>
        /// 更新账户
        /// </summary>
        public string UpdateUser { get => _updateUser; set => SetProperty(ref _updateUser, value); }

        string _updateUserName;
        /// <summary>
        /// UpdateUserName
        /// </summary>
        public string UpdateUserName { get => _updateUserName; set => SetProperty(ref _updateUserName, value); }

        /// <summary>
        /// DateTime is a value type, so an unassigned CreateDate or UpdateDate reads as
        /// DateTime.MinValue rather than null.
        /// </summary>
        DateTime _createDate;
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate { get => _createDate; set => SetProperty(ref _createDate, value); }

        DateTime _updateDate;
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateDate { get => _updateDate; set => SetProperty(ref _updateDate, value); }
        /// <summary>
        /// Qty is int here, while each detail row's Qty is decimal, and nothing totals the rows
        /// into this property.
        /// </summary>
        int _qty;
        /// <summary>
        /// 數量
        /// </summary>
        public int Qty { get => _qty; set => SetProperty(ref _qty, value); }

        /// <summary>
        /// IsSPCVisiable has no summary comment. It defaults to false until the caller sets it.
        /// </summary>
        bool _isSPCVisiable;

        public bool IsSPCVisiable { get => _isSPCVisiable; set => SetProperty(ref _isSPCVisiable, value); }
        #endregion

        /// <summary>
        /// The constructor is empty. All flags start as false, strings as null, Qty as 0, and dates
        /// as DateTime.MinValue.
        /// </summary>
        public PIDRegister()
        {

        }
    }
}
