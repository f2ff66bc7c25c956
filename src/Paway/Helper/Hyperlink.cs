namespace Paway.Helper
{
    /// <summary>
    /// 表格单元格中的超链接：显示文本与链接地址
    /// </summary>
    public class Hyperlink
    {
        private string _text;
        private string _url;
        private bool _visited;

        public Hyperlink(string text, string url)
        {
            this._text = text;
            this._url = url;
        }

        /// <summary>
        /// 是否已经打开过
        /// </summary>
        public bool Visited
        {
            get { return _visited; }
        }

        /// <summary>
        /// 按门户页面的方式（打开方式"4"）打开链接，并标记为已访问
        /// </summary>
        public void Activate()
        {
            NorlaLin.Common.start(_url, "4");
            _visited = true;
        }

        /// <summary>
        /// 显示文本
        /// </summary>
        public override string ToString()
        {
            return _text;
        }
    }
}
