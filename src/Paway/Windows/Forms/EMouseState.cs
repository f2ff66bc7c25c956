namespace Paway.Windows.Forms
{
    /// <summary>
    /// 鼠标相对于按钮或项的状态
    /// </summary>
    public enum EMouseState
    {
        /// <summary>
        /// 正常（鼠标不在上面）
        /// </summary>
        Normal,
        /// <summary>
        /// 鼠标经过
        /// </summary>
        Move,
        /// <summary>
        /// 鼠标按下
        /// </summary>
        Down,
    }
}
