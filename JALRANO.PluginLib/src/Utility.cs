using JALRANO.Core;
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JALRANO.PluginLib
{
    /// <summary>
    /// The screens' settings and part images, as the parts 003, 004, 005 and 008 call them; 011's JALRANO.Utility does the work.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// 菜单所有自定义功能: the SYS_FuncD rows of the function (FuncID, FuncType, Value, Remark) in "Table".
        /// </summary>
        public static Task<JObject> GetFrmAllSetting(string funcId)
        {
            return global::JALRANO.Utility.Utility.GetFrmAllFuncD(funcId);
        }

        /// <summary>
        /// 菜单自定义功能: the Value of one setting of the function, or null.
        /// </summary>
        public static Task<object> GetFrmFuncD(object frmTag, string key)
        {
            return global::JALRANO.Utility.Utility.GetFrmFuncD(frmTag, key);
        }

        /// <summary>
        /// 加载料件的图片
        /// </summary>
        public static Task LoadPartImage(StackLayout slImg, string partcode)
        {
            return global::JALRANO.Utility.Utility.LoadPartImage(slImg, partcode);
        }

        /// <summary>
        /// The rows of a result table; a table the server did not send has none.
        /// </summary>
        public static JToken[] ToArray(JToken table)
        {
            return table == null ? new JToken[0] : table.ToArray();
        }
    }
}
