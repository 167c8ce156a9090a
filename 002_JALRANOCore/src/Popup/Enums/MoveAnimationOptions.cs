namespace JALRANO.Core.Popup.Enums
{
    /// <summary>
    /// Move animation options.
    /// </summary>
    public enum MoveAnimationOptions
    {
        /// <summary>
        /// Center has no direction, unlike the other members, which each name the side the popup
        /// moves in from.
        /// </summary>
        Center,
        /// <summary>
        /// From Left.
        /// </summary>
        Left,
        /// <summary>
        /// From Right.
        /// </summary>
        Right,
        /// <summary>
        /// From Top.
        /// </summary>
        Top,
        /// <summary>
        /// From Bottom.
        /// </summary>
        Bottom
    }
}
