/*
 * Each side is one bit (1, 2, 4, 8), so sides combine bitwise, and All equals 15.
 */
using System;

namespace JALRANO.Core.Popup.Enums
{
    /// <summary>
    /// The padding side.
    /// </summary>
    [Flags]
    public enum PaddingSide
    {
        Left = 1 << 0,
        Top = 1 << 1,
        Right = 1 << 2,
        Bottom = 1 << 3,
        All = Left | Top | Right | Bottom
    }
}
