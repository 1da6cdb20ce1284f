namespace Cysavan.Net.Design
{
    /// <summary>
    /// A start-screen link: the title shown and the path of the page it opens (empty when the page
    /// was not unpacked).
    /// </summary>
    internal class FeatureInfo
    {
        private readonly string _title;
        private readonly string _content;

        public FeatureInfo(string title, string content)
        {
            _title = title;
            _content = content;
        }

        public string Title
        {
            get { return _title; }
        }

        public string Content
        {
            get { return _content; }
        }
    }
}
