/*
 * View model for one function menu entry. It holds the IDs and codes that tie the entry to a
 * function, an icon, display and edit objects, plugins and code rules, plus a sort order and a
 * dialog flag. Each stored value goes through SetProperty. FuncID, FuncCMD and CodeID are second
 * names that read and write Func_ID, Object_Item and CodeRules_ID, so each pair shares one field.
 * MenuImage holds a runtime ImageSource beside the stored keys.
 */
using System;
using Xamarin.Forms;

namespace JALRANO.Core
{
    /// <summary>
    /// 功能菜单
    /// </summary>
    public class UserMenu : BaseViewModel<UserMenu>
    {
        /// <summary>
        /// No ID is generated here; every value stays null until assigned.
        /// </summary>
        public UserMenu()
        {

        }
        #region "Public Attribute"
        /// <summary>
        /// Backing fields in mixed naming styles; each one belongs to the property that passes it
        /// to SetProperty.
        /// </summary>
        private string _id;
        private string _funcid;
        private string _menuname;
        private string _menucode;
        private string _menuremark;
        private int? sort;
        private string _upper_id;
        private string _imageid;
        private string object_id;
        private string object_item;
        private string plugin_id;
        private bool? _isDialog;
        private string coderules_id;
        /// <summary>
        /// 菜单图标Image
        /// </summary>
        private Xamarin.Forms.ImageSource _menuimage;
        private string object_edititem;
        private string editplugin_id;
        private string images_code;

        public string ID
        {
            get
            {
                return _id;
            }

            set
            {
                SetProperty(ref _id, value);

            }
        }

        /// <summary>The name the plug-ins of another Core generation give Func_ID.</summary>
        public string FuncID { get => Func_ID; set => Func_ID = value; }
        /// <summary>
        /// 功能ID
        /// </summary>
        public string Func_ID
        {
            get
            {
                return _funcid;
            }

            set
            {
                // FuncID's setter also lands here. Newtonsoft serializes both names as public
                // properties, so JSON carries Func_ID and FuncID with one value, and when reading,
                // the one that comes later in the text wins.
                SetProperty(ref _funcid, value);

            }
        }

        /// <summary>
        /// 功能菜单名称
        /// </summary>
        public string Menu_Name
        {
            get
            {
                return _menuname;
            }
            set
            {
                SetProperty(ref _menuname, value);

            }
        }

        /// <summary>
        /// 功能菜单标识
        /// </summary>
        public string Menu_Code
        {
            get
            {
                return _menucode;
            }

            set
            {
                SetProperty(ref _menucode, value);

            }
        }
        /// <summary>
        /// 功能菜单描述
        /// </summary>
        public string Menu_Remark
        {
            get
            {
                return _menuremark;
            }

            set
            {
                SetProperty(ref _menuremark, value);

            }
        }
        /// <summary>
        /// Nullable, so entries never given a sort value hold null rather than 0; anything ordering
        /// by Sort has to place nulls.
        /// </summary>
        public int? Sort
        {
            get => sort;
            set => SetProperty(ref sort, value);
        }
        public string Upper_ID
        {
            get
            {
                return _upper_id;
            }

            set
            {
                SetProperty(ref _upper_id, value);

            }
        }
        /// <summary>
        /// 图标Code 对应图片下载地址
        /// </summary>
        public string Images_Code
        {
            // Images_Code and Images_ID are independent values; neither one sets MenuImage.
            get => images_code;
            set => SetProperty(ref images_code, value);
        }
        /// <summary>
        /// 图标ID
        /// </summary>
        public string Images_ID
        {
            get => _imageid;
            set => SetProperty(ref _imageid, value);
        }
        /// <summary>
        /// 对象ID
        /// </summary>
        public string Object_ID
        {
            get => object_id;
            set => SetProperty(ref object_id, value);
        }

        /// <summary>
        /// 对象-显示界面
        /// </summary>
        public string Object_Item
        {
            get => object_item;
            // FuncCMD writes through to this setter, so Object_Item and FuncCMD always hold the
            // same text.
            set => SetProperty(ref object_item, value);
        }
        /// <summary>The name the plug-ins of another Core generation give Object_Item.</summary>
        public string FuncCMD { get => Object_Item; set => Object_Item = value; }
        /// <summary>
        /// 对象-编辑界面
        /// </summary>
        public string Object_EditItem
        {
            get => object_edititem;
            set => SetProperty(ref object_edititem, value);
        }
        /// <summary>
        /// Plugin_ID and EditPlugin_ID are separate fields; setting one leaves the other as it was.
        /// </summary>
        public string Plugin_ID
        {
            get => plugin_id;
            set => SetProperty(ref plugin_id, value);
        }
        public string EditPlugin_ID
        {
            get => editplugin_id;
            set => SetProperty(ref editplugin_id, value);
        }
        /// <summary>
        /// Nullable bool: null, true and false are three distinct states, and callers must decide
        /// what null means.
        /// </summary>
        public bool? IsDialog
        {
            get
            {
                return _isDialog;
            }

            set
            {
                SetProperty(ref _isDialog, value);

            }
        }
        /// <summary>
        /// Runtime image for display, separate from the Images_Code and Images_ID keys; not saved with
        /// the user (userconfig.cfg), as an ImageSource does not serialize.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public Xamarin.Forms.ImageSource MenuImage
        {
            get
            {
                return _menuimage;
            }

            set
            {
                SetProperty(ref _menuimage, value);

            }
        }

        public string CodeRules_ID
        {
            get => coderules_id;
            // Also set through CodeID, so the same JSON rule as for Func_ID applies to this pair.
            set => SetProperty(ref coderules_id, value);
        }
        /// <summary>The name the plug-ins of another Core generation give CodeRules_ID.</summary>
        public string CodeID { get => CodeRules_ID; set => CodeRules_ID = value; }
        #endregion
    };
}
