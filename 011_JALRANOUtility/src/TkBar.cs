using System;

namespace JALRANO.Utility
{
    /// <summary>
    /// 条码解析
    /// </summary>
    public static class TkBar
    {
        /// <summary>
        /// Takes the text after str1 and/or before str2 from an upper-cased, trimmed copy. When
        /// str1 is found, str2 is searched only in the text after it. With no
        /// match, the input is returned unchanged and is not upper-cased.
        /// </summary>
        private static string setval(string str2Bar2D, string str1, string str2)
        {
            string str1Bar2D = str2Bar2D;
            if (!string.IsNullOrWhiteSpace(str2Bar2D) && str2Bar2D.Length > 0)
            {
                string str2BarUp = str2Bar2D.ToUpper().Trim();
                if (!string.IsNullOrWhiteSpace(str1))
                {
                    int index = str2BarUp.IndexOf(str1);
                    if (index > -1)
                    {
                        str2BarUp = str2BarUp.Substring(index + str1.Length);
                        str1Bar2D = str2BarUp;
                    }
                }
                if (!string.IsNullOrWhiteSpace(str2))
                {
                    int index = str2BarUp.IndexOf(str2);
                    if (index > -1)
                    {
                        str1Bar2D = str2BarUp.Substring(0, index);
                    }

                }

            }

            return str1Bar2D;

        }
        /// <summary>
        /// 获取成品料号
        /// </summary>
        /// <param name="str2Bar2D"></param>
        /// <returns></returns>
        public static string GetPart(string str2Bar2D)
        {
            return setval(str2Bar2D, "<GS>P", "<GS>V");
        }

        /// <summary>
        /// 库位编码
        /// </summary>
        /// <param name="str2Bar2D"></param>
        /// <returns></returns>
        public static string GetLocNo(string str2Bar2D)
        {
            // Everything before "$$", upper-cased.
            return setval(str2Bar2D, "", "$$");

        }

        public static string GetSNP(string str2Bar2D)
        {
            return setval(str2Bar2D, "<GS>Q", "<GS>P");

        }

        public static string GetLabel(string str2Bar2D)
        {
            // Everything after "PID", with no end marker.
            return setval(str2Bar2D, "PID", "");


        }



    }
}
