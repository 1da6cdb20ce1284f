/*
 * Groups columns under one shared caption in a header, with its own text, image, font, height and
 * styling. Every property setter that changes a value, and every change routed through the
 * appearance, text and image proxies, ends in FireAppearanceChanged, which invalidates the header
 * so it repaints. Columns can only be added, and each added column gets a back-reference to this
 * group.
 */
namespace Cysavan.Net.Ui
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    using Cysavan.Net.Internal;

    public class MergedColumn : IEnumerable<Column>
    {
        #region Fields

        private readonly Header _header;

        /// <summary>
        /// Each proxy is built with FireAppearanceChanged as its callback, so edits made through
        /// the returned objects also trigger a header repaint.
        /// </summary>
        private readonly ProxyAppearance _appearance;
        private readonly ProxyTextSettings _textSettings;
        private readonly ProxyImageSettings _imageSettings;
        private readonly List<Column> _columns = new List<Column>();
        private string _text;
        private Image _image;
        private Font _font;
        private ContentAlignment _textAlignment = ContentAlignment.MiddleCenter;
        /// <summary>
        /// The initial height comes from the grid preferences, not from the header.
        /// </summary>
        private int _height = Preferences.Grid.MergedColumnHeight;

        #endregion Fields

        #region Constructors

        internal MergedColumn(Header header)
        {
            _header = header;

            // The appearance proxy wraps the header's column panel appearance, so the group starts
            // out styled like the column panel.
            _appearance = new ProxyAppearance(_header.Appearance.ColumnPanel, FireAppearanceChanged);
            _textSettings = new ProxyTextSettings(new TextSettings(), FireAppearanceChanged);
            _imageSettings = new ProxyImageSettings(new ImageSettings(), FireAppearanceChanged);
        }

        #endregion Constructors

        #region Properties

        public Header Header
        {
            get { return _header; }
        }

        /// <summary>
        /// An index out of range returns null instead of throwing.
        /// </summary>
        public Column this[int index]
        {
            get
            {
                if (index < 0 || index >= _columns.Count)
                    return null;

                return _columns[index];
            }
        }

        public int Count
        {
            get { return _columns.Count; }
        }

        public int Height
        {
            get { return _height; }
            set
            {
                // The header is invalidated only when the value actually changes, which avoids
                // needless repaints.
                if (!Equals(_height, value))
                {
                    _height = value;
                    FireAppearanceChanged();
                }
            }
        }

        public string Text
        {
            get { return _text; }
            set
            {
                if (!Equals(_text, value))
                {
                    _text = value;
                    FireAppearanceChanged();
                }
            }
        }

        public Image Image
        {
            get { return _image; }
            set
            {
                // Reference comparison is used, so assigning a different but equal image still
                // triggers a repaint.
                if (!ReferenceEquals(_image, value))
                {
                    _image = value;
                    FireAppearanceChanged();
                }
            }
        }

        public Font Font
        {
            get
            {
                // The font falls back in order: the explicitly set font, then the header's caption
                // font, then the preference default when there is no header.
                var result = _font;

                if (result == null)
                {
                    if(_header == null)
                        return Preferences.Grid.ColumnCaptionFont;

                    result = _header.Appearance.ColumnCaptionFont;
                }

                return result;
            }
            set
            {
                if (!ReferenceEquals(_font, value))
                {
                    _font = value;
                    FireAppearanceChanged();
                }
            }
        }

        public Appearance Appearance
        {
            get { return _appearance; }
            // Assigning copies the values into the existing proxy, so the object returned by the
            // getter keeps the same identity and change notification.
            set { _appearance.Update(value); }
        }

        public TextSettings TextSettings
        {
            get { return _textSettings; }
            set { _textSettings.Update(value); }
        }

        public ImageSettings ImageSettings
        {
            get { return _imageSettings; }
            set { _imageSettings.Update(value); }
        }

        public ContentAlignment TextAlignment
        {
            get { return _textAlignment; }
            set
            {
                if (!Equals(_textAlignment, value))
                {
                    _textAlignment = value;
                    FireAppearanceChanged();
                }
            }
        }

        #endregion Properties

        #region Iteration

        public IEnumerator<Column> GetEnumerator()
        {
            return _columns.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion Iteration

        private void FireAppearanceChanged()
        {
            if (_header != null)
                _header.Invalidate();
        }

        /// <summary>
        /// A column is accepted only if it is not null, belongs to the same header and is not
        /// already in the group. Other calls are ignored without an error.
        /// </summary>
        public void Add(Column column)
        {
            if (column != null && ReferenceEquals(column.Header, _header) && !_columns.Contains(column))
            {
                _columns.Add(column);
                // The column is pointed back at this group so it can tell which merged caption it
                // belongs to.
                column.impl.MergedColumn = this;
            }
        }
    }
}
