/*
 * Carries an image's size, its raw byte data, a hex string and a width adjustment that starts at
 * zero.
 */
namespace JALRANO.Core
{
    public class BtiImage
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public byte[] Datas { get; set; }

        public string hex { get; set; }
        public int WidthAdj { get; set; } = 0;
    }   

}
