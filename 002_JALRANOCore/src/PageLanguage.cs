/*
 * Translates the Label texts of a Xamarin.Forms page and sets up toolbar items and buttons with
 * icons and localized captions. InitLanguage fetches a word list for a menu function through
 * AppData.session.GetPageWord, optionally sending the page's current label texts collected by
 * GetTransText, and hands the list to Translation. Translation walks the element tree with
 * TraverControl; for each Label, SetControlText looks up a replacement through GetLanguage and
 * posts the change to the main thread. InitBarButton finds an icon file locally or by download
 * before SetBarIco applies icon and caption on the main thread.
 */
using JALRANO.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JALRANO.Core
{
    public static class PageLanguage
    {


        /// <summary>
        /// 初始化语言
        /// </summary>
        /// <param name="form"></param>
        /// <param name="isCustWord">是否自定义文件</param>
        public static async void InitLanguage(Page form, UserMenu userMenu, bool isCustWord = false)
        {
            // Stays empty unless isCustWord is set, so by default only the function ID of userMenu
            // shapes the word request.
            string[] transtext = new string[] { };
            if (isCustWord)
            {
                transtext = GetTransText(form);
            }
            // Being async void, InitLanguage hands control back to its caller here. Labels are
            // translated only after the word list arrives, and the caller has no Task to await.
            JToken[] language = await AppData.session.GetPageWord(userMenu.Func_ID, transtext);

            Translation(form, language);

        }
        /// <summary>
        /// 获取需要转义的语言内容
        /// </summary>
        /// <param name="Ctl"></param>
        /// <returns></returns>
        public static string[] GetTransText(Element Ctl)
        {
            List<string> words = new List<string>();

            // Collects each Label's Text as it stands, null included, in the order TraverControl
            // visits them.
            TraverControl(Ctl, c =>
            {
                if (c is Label label)
                {
                    words.Add(label.Text);
                }
            });

            return words.ToArray();
        }
        /// <summary>
        /// 翻译界面语言
        /// </summary>
        /// <param name="Ctl"></param>
        /// <param name="dtLanguage"></param>
        public static void Translation(Element Ctl, JToken[] dtLanguage)
        {
            TraverControl(Ctl, c =>
            {
                if (c is Label label)
                {
                    SetControlText(dtLanguage, label);
                }
            });
        }

        /// <summary>
        /// Calls controlAction on every element from form.Descendants(), then recurses into any of
        /// those that have descendants of their own; a null action is skipped by the ?. call.
        /// </summary>
        public static void TraverControl(Element form, Action<Element> controlAction)
        {
            foreach (var item in form.Descendants())
            {
                controlAction?.Invoke(item);

                if (item.Descendants().Count() != 0)
                {
                    TraverControl(item, controlAction);
                }
            }
        }
        /// <summary>
        /// 初始化菜单按钮
        /// </summary>
        /// <param name="BarButton"></param>
        /// <param name="ImageName"></param>
        /// <param name="Desc"></param>
        /// <returns></returns>
        public static async Task InitBarButton(this ToolbarItem BarButton, string ImageName, string Desc = "")
        {
            //在本地查询图标资源是否存在
            var file1 = Path.Combine(AppData.session.AppPath, "image", ImageName + ".png");
            // Looks first for the file <ImageName>.png in the image folder under AppPath; for
            // ImageName "save" that is save.png.
            if (!FileHelper.Instance.GetFileExists(file1))
            {
                //如果不存在则下载
                var file2 = await AppData.session.DownloadSysIcon(@"image", ImageName);
                // A null result from DownloadSysIcon ends the method, leaving the item's icon and
                // text as they were.
                if (file2 == null)
                {
                    return;
                }
                // The downloaded path is used only if a file really exists there; otherwise the
                // item is also left unchanged.
                if (FileHelper.Instance.GetFileExists(file2))
                {
                    SetBarIco(BarButton, ImageName, Desc, file2);
                }
            }
            else
            {
                SetBarIco(BarButton, ImageName, Desc, file1);
            }
        }
        /// <summary>
        /// 初始化菜单按钮
        /// </summary>
        /// <param name="BarButton"></param>
        /// <param name="ImageName"></param>
        /// <param name="Desc"></param>
        /// <returns></returns>
        public static async Task InitBarButton(Button BarButton, string ImageName, string Desc = "")
        {

            // Buttons get only a caption: the empty path fills the parameter, and the Button
            // overload of SetBarIco never reads it.
            SetBarIco(BarButton, ImageName, Desc, "");
           
            // Returns a finished task so both overloads share the same awaitable shape.
            await Task.CompletedTask;
        }
        /// <summary>
        /// 设置菜单工具栏图标
        /// </summary>
        /// <param name="BarButton"></param>
        /// <param name="ImageName"></param>
        /// <param name="Desc"></param>
        /// <param name="filepath"></param>
        private static void SetBarIco(ToolbarItem BarButton, string ImageName, string Desc, string filepath)
        {
            // The icon change and the awaited GetMsg lookup run inside a main-thread callback, so
            // this method returns before the icon or text is set.
            Device.BeginInvokeOnMainThread(async () =>
            {

                BarButton.IconImageSource = ImageSource.FromFile(filepath);

                // An empty Desc makes ImageName double as the message key: InitBarButton(item,
                // "save") asks GetMsg for "save", while passing Desc "SaveAll" asks for "SaveAll".
                if (Desc == "")
                {
                    BarButton.Text = await AppData.session.GetMsg(ImageName);
                }
                else
                {
                    BarButton.Text = await AppData.session.GetMsg(Desc);
                }
            });
        }
        /// <summary>
        /// 设置菜单工具栏图标
        /// </summary>
        /// <param name="BarButton"></param>
        /// <param name="ImageName"></param>
        /// <param name="Desc"></param>
        /// <param name="filepath"></param>
        private static void SetBarIco(Button BarButton, string ImageName, string Desc, string filepath)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {

                if (Desc == "")
                {
                    BarButton.Text = await AppData.session.GetMsg(ImageName);
                }
                else
                {
                    BarButton.Text = await AppData.session.GetMsg(Desc);
                }
            });
        }
        /// <summary>
        /// 设置控件语言
        /// </summary>
        /// <param name="dtLanguage"></param>
        /// <param name="control"></param>
        private static void SetControlText(JToken[] dtLanguage, Label control)
        {
            string trnname = GetLanguage(dtLanguage, control.Text);

            // A UI update is posted only when the looked-up text differs from the current one, so
            // labels without a match are not touched.
            if (control != null && control.Text != trnname)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    control.Text = trnname;
                });
            }
        }
        /// <summary>
        /// Maps a label text to a word from the list, matching it case-insensitively against
        /// "Table.Field" and "Table_Field" codes. With Table_Code "Order", Field_Code "Qty" and
        /// Word_Name "Quantity", name "Qty" lowers to "qty", passes the ends-with filter, misses
        /// both exact tests, matches the ".qty" suffix test and returns "Quantity".
        /// </summary>
        public static string GetLanguage(JToken[] dtLanguage, string name)
        {
            // Null, empty or whitespace names come back unchanged without touching the list.
            if (string.IsNullOrWhiteSpace(name))
            {
                return name;

            }

            string langMsg = name.ToLower();
            // A null or empty word list skips the lookup, and the name goes straight to the final
            // check.
            if (dtLanguage != null && dtLanguage.Length != 0)
            {

                // The filter keeps entries whose lowered "Table.Field" or "Table_Field" code ends
                // with the lowered name.
                var resultpartcode = dtLanguage.Where(a => !string.IsNullOrEmpty(a.Value<string>("Field_Code")) && ($"{a["Table_Code"]}.{a["Field_Code"]}".ToLower().EndsWith(langMsg) || $"{a["Table_Code"]}_{a["Field_Code"]}".ToLower().EndsWith(langMsg)));
                if (resultpartcode.Count() > 0)
                {
                    // Candidates are tried in a fixed order: exact "Table.Field", exact
                    // "Table_Field", a match right after a dot, then a match right after an
                    // underscore. Within a tier, the first entry in list order wins.
                    var result = resultpartcode.Where(a => $"{a["Table_Code"]}.{a["Field_Code"]}".ToLower() == langMsg);

                    if (result.Count() > 0)
                    {
                        langMsg = ConvertHelper.ConvertTo<string>(result.FirstOrDefault()["Word_Name"], langMsg);
                    }
                    else
                    {
                        result = resultpartcode.Where(a => $"{a["Table_Code"]}_{a["Field_Code"]}".ToLower() == langMsg);

                        if (result.Count() > 0)
                        {
                            langMsg = ConvertHelper.ConvertTo<string>(result.FirstOrDefault()["Word_Name"], langMsg);

                        }
                        else
                        {
                            // The dot or underscore prefix keeps partial-word hits out:
                            // "Order.SubQty" passed the earlier filter for "qty" but fails here,
                            // and if it is the only candidate, langMsg stays "qty".
                            result = resultpartcode.Where(a => $"{a["Table_Code"]}.{a["Field_Code"]}".ToLower().EndsWith("." + langMsg));

                            if (result.Count() > 0)
                            {
                                langMsg = ConvertHelper.ConvertTo<string>(result.FirstOrDefault()["Word_Name"], langMsg);
                            }
                            else
                            {
                                result = resultpartcode.Where(a => $"{a["Table_Code"]}_{a["Field_Code"]}".ToLower().EndsWith("_" + langMsg));

                                if (result.Count() > 0)
                                {
                                    langMsg = ConvertHelper.ConvertTo<string>(result.FirstOrDefault()["Word_Name"], langMsg);

                                }
                            }
                        }
                    }
                }
            }
            // When nothing matched or the word was blank, name is returned with its original
            // casing, so "Qty" comes back as "Qty", not "qty". A word equal to the lowered name is
            // also replaced by name.
            if (string.IsNullOrWhiteSpace(langMsg) || langMsg == name.ToLower())
            {
                langMsg = name;
            }
            return langMsg;
        }

    }
}
