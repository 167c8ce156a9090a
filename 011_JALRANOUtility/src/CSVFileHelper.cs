/*
 * Guesses a file's text encoding from its raw bytes. The path overload opens the file read-only
 * and passes the stream on. The stream overload reads the bytes and returns UTF8 for valid UTF-8
 * or a leading EF BB BF mark, big- or little-endian UTF-16 for an FE FF or FF FE mark, and
 * Encoding.Default otherwise.
 */
using System;
using System.IO;
using System.Text;

namespace JALRANO.Utility
{
    /// <summary>
    /// CSV文件
    /// </summary>
    public class CSVFileHelper
    {
        public static Encoding GetType(string FILE_NAME)
        {
            FileStream fs = new FileStream(FILE_NAME, FileMode.Open, FileAccess.Read);
            Encoding r = GetType(fs);
            fs.Close();
            return r;
        }

        /// <summary> 给定文件的路径，读取文件的二进制数据，判断文件的编码类型 </summary>
        /// <param name="fs">文件流</param> 
        /// <returns>文件的编码类型</returns> 
        public static Encoding GetType(FileStream fs)
        {
            Encoding reVal = Encoding.Default;
            BinaryReader r = new BinaryReader(fs, Encoding.Default);
            // The length goes through a string into an int; a length beyond int range fails the
            // parse and leaves i at 0, so nothing is read.
            int i; int.TryParse(fs.Length.ToString(), out i);
            byte[] ss = r.ReadBytes(i);
            // Plain ASCII and an empty array both pass IsUTF8Bytes, so they are reported as UTF8;
            // the UTF-16 marks are only checked when the bytes are not valid UTF-8.
            if (IsUTF8Bytes(ss) || (ss.Length >= 3 && ss[0] == 0xEF && ss[1] == 0xBB && ss[2] == 0xBF))
            {
                reVal = Encoding.UTF8;
            }
            else if (ss.Length >= 2 && ss[0] == 0xFE && ss[1] == 0xFF)
            {
                reVal = Encoding.BigEndianUnicode;
            }
            else if (ss.Length >= 2 && ss[0] == 0xFF && ss[1] == 0xFE)
            {
                reVal = Encoding.Unicode;
            }
            // Closing the reader also closes the stream passed in, so the caller cannot read from
            // it afterwards.
            r.Close();
            return reVal;
        }

        /// <summary> 判断是否是不带 BOM 的 UTF8 格式 </summary>
        /// <param name="data"></param> 
        /// <returns></returns> 
        private static bool IsUTF8Bytes(byte[] data)
        {
            int charByteCounter = 1;  //计算当前正分析的字符应还有的字节数 
            byte curByte; //当前分析的字节. 
            for (int i = 0; i < data.Length; i++)
            {
                curByte = data[i];
                if (charByteCounter == 1)
                {
                    if (curByte >= 0x80)
                    {
                        // Counts the lead byte's leading 1 bits: 0xE4 (1110 0100) gives 3, so two
                        // continuation bytes of the form 10xxxxxx must follow.
                        while (((curByte <<= 1) & 0x80) != 0)
                        {
                            charByteCounter++;
                        }
                        //标记位首位若为非0 则至少以2个1开始 如:110XXXXX...........1111110X  
                        if (charByteCounter == 1 || charByteCounter > 6)
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    //若是UTF-8 此时第一位必须为1 
                    if ((curByte & 0xC0) != 0x80)
                    {
                        return false;
                    }
                    charByteCounter--;
                }
            }
            // Data ending in the middle of a sequence is not UTF-8.
            if (charByteCounter > 1)
            {
                return false;
            }
            return true;
        }

    }
}
