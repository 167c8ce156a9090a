/*
 * Pins the Core helpers that run without a server: ConvertTo and GetBool conversions,
 * ConvertToString's formats and "op|a|b" commands, URL and GUID checks, DictionaryAdd, LoginInfo
 * texts and the two ciphers. Each fact calls the Core directly and compares with fixed expected
 * values, so a change in these rules shows here before the app runs.
 */
using System;
using JALRANO.Core;
using Xunit;

namespace JALRANO.Tests
{
    /// <summary>The Core's own rules that need no server: conversions, login texts, encryption.</summary>
    public class CoreRulesTests
    {
        [Fact]
        public void ConvertTo_falls_back_to_the_default_for_null_DBNull_and_bad_text()
        {
            Assert.Equal(12, "12".ConvertTo(0));
            Assert.Equal(7, ((object)null).ConvertTo(7));
            Assert.Equal(7, DBNull.Value.ConvertTo(7));
            // Text that does not parse gives the default.
            Assert.Equal(-1, "x12".ConvertTo(-1));
            Assert.Equal(3, "3".ConvertTo<int?>());
            Assert.Equal(1.5m, "1.5".ConvertTo<decimal>());
            Assert.True("true".ConvertTo(false));
            // An enum is read by its member name; an unknown name gives the default.
            Assert.Equal(PrintType.Code, "Code".ConvertTo(PrintType.Report));
            Assert.Equal(Lang.en, "en".ConvertTo(Lang.zh_Hans));
            Assert.Equal(PrintType.Report, "Odd".ConvertTo(PrintType.Report));
            Assert.Equal(Guid.Empty, "not a guid".ConvertTo(Guid.Empty));
            var id = Guid.NewGuid();
            Assert.Equal(id, id.ToString().ConvertTo(Guid.Empty));
        }

        [Fact]
        public void GetBool_takes_the_words_for_yes()
        {
            // Surrounding spaces are ignored: " 1 " counts as yes.
            foreach (var yes in new object[] { "1", " 1 ", "yes", "OK", "true", "真", "是", "有" })
            {
                Assert.True(yes.GetBool(), yes.ToString());
            }
            // null and the empty string both read as no.
            foreach (var no in new object[] { null, "0", "no", "否", "" })
            {
                Assert.False(no.GetBool());
            }
        }

        [Fact]
        public void ConvertToString_formats_numbers_and_cuts_replaces_or_measures_text()
        {
            Assert.Equal("3.50", 3.5m.ConvertToString("0.00"));
            Assert.Equal("2026-12-13", new DateTime(2026, 12, 13).ConvertToString("yyyy-MM-dd"));
            // "sub|1|2" takes 2 characters from index 1: "ABCD" gives "BC".
            Assert.Equal("BC", "ABCD".ConvertToString("sub|1|2"));
            Assert.Equal("A-CD", "ABCD".ConvertToString("rep|B|-"));
            // "len" answers the text's length, 4 here.
            Assert.Equal("4", "ABCD".ConvertToString("len|0|0"));
            // A cut running past the end gives back the whole text.
            Assert.Equal("ABCD", "ABCD".ConvertToString("sub|3|9"));
            // The hyphen and the quote are both dropped.
            Assert.Equal("AB12", "A-B'12".ConvertToSqls());
        }

        [Fact]
        public void Addresses_guids_and_dictionary_add()
        {
            Assert.True(Common.IsUrl("http://www.vendor.example/Home/Phone?mode=viewer"));
            Assert.False(Common.IsUrl("LBL0001"));
            Assert.True(Common.IsGuid(Guid.NewGuid().ToString()));
            Assert.False(Common.IsGuid("more"));
            var cache = new System.Collections.Generic.Dictionary<string, string> { ["a"] = "1" };
            // An existing key has its value replaced and a new key is added, giving 2 entries.
            cache.DictionaryAdd("a", "2");
            cache.DictionaryAdd("b", "3");
            Assert.Equal("2", cache["a"]);
            Assert.Equal(2, cache.Count);
        }

        [Fact]
        public void LoginInfo_turns_the_server_codes_into_texts()
        {
            Assert.Equal("密码错误[FPWD]", Common.LoginInfo("FPWD"));
            // The NOUSER text keeps its {0} slot.
            Assert.Equal("用户{0}不存在[NOUSER]", Common.LoginInfo("NOUSER"));
            Assert.Equal("登录已经过期，请重新登录[FSession]", Common.LoginInfo("FSession"));
            Assert.Equal("版本不符合最低要求，请安装升级!", Common.LoginInfo("Version"));
            // Any code without a text gets the prefix followed by the code.
            Assert.StartsWith("其它错误:[Odd]", Common.LoginInfo("Odd"));
        }

        [Fact]
        public void Cryptography_round_trips_with_its_key_and_not_with_another()
        {
            string secret = Cryptography.Encrypt("13800000000;654321", "key-one");
            Assert.NotEqual("13800000000;654321", secret);
            Assert.Equal("13800000000;654321", Cryptography.Decrypt(secret, "key-one"));
            // The wrong key may throw or give other text; SafeDecrypt turns a throw into null, so
            // either case differs from the plain text.
            Assert.NotEqual("13800000000;654321", SafeDecrypt(secret, "key-two"));
            Assert.Equal("text", Cryptography.DesDecrypt(Cryptography.DesEncrypt("text", "12345678"), "12345678"));
        }

        /// <summary>
        /// Returns null where Decrypt throws CryptographicException.
        /// </summary>
        static string SafeDecrypt(string secret, string key)
        {
            try
            {
                return Cryptography.Decrypt(secret, key);
            }
            catch (System.Security.Cryptography.CryptographicException)
            {
                return null;
            }
        }
    }
}
