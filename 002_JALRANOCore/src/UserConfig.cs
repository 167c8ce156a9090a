/*
 * User defaults: DefaultDomain is a property with no initial value, while DefaultLanguage
 * ("zh_CHS"), DefaultUser and DefaultSkin (both empty) are public fields.
 */
using JALRANO.Core;

namespace JALRANO.Core
{
    public class UserConfig
    {
        /// <summary>
        /// 默认域
        /// </summary>
        public string DefaultDomain
        {
            get; set;

        }
        /// <summary>
        /// 默认语言
        /// </summary>
        public string DefaultLanguage = "zh_CHS";
        /// <summary>
        /// 默认用户
        /// </summary>
        public string DefaultUser = string.Empty;
        public string DefaultSkin = string.Empty;
    }
}
