/*
 * Carries the state needed to draw one grid row and helpers that draw each part of it. PaintAll
 * always paints the cells first by passing these arguments to the grid's implementation. It then
 * draws the row selector and its images, the hierarchy indent, the horizontal line, and the
 * selection and focus frames, as the PaintPart flags allow. Indent fill colors start from the grid
 * back color and are blended with focus, selection and adding-row tints. Theme colors replace the
 * grid's defaults when no explicit color is set. A handler may change Font, Render, Parts and
 * Handled before painting.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Cysavan.Net.Internal;  // для ProxyAppearance
using Cysavan.Net.Data;      // для CustomProperty, IDataField
using Cysavan.Net.Editors;   // для IGridEditorService, StopEditReason
using System.ComponentModel;
using System.Drawing.Design;

namespace Cysavan.Net.Ui
{
    /// <summary>
    /// Аргументы события отрисовки строки
    /// </summary>
    public sealed class PaintRowEventArgs:EventArgs
    {
        private Font font;

        /// <summary>
        /// Internal and typed as ProxyAppearance for in-assembly use; the public Appearance
        /// property returns it as Appearance.
        /// </summary>
        internal readonly ProxyAppearance appearance;
        private readonly ProxyAppearance rowSelectorAppearance;
        private readonly Rectangle bounds;
        private readonly Rectangle clipBounds;
        private readonly Graphics graphics;
        private readonly Grid grid;
        private readonly Row row;
        /// <summary>
        /// Stored and exposed to handlers; none of the paint methods here read it.
        /// </summary>
        private readonly Rectangle spaceAfterLastColumn;
        private bool handled;
        private PaintPart parts;
        private IRender render;

        /// <summary>
        /// Конструктор
        /// </summary>
        internal PaintRowEventArgs(
            Grid grid, 
            Row row, 
            Font font,
            ProxyAppearance appearance, 
            ProxyAppearance rowSelectorAppearance,
            Rectangle bounds, 
            Rectangle spaceAfterLastColumn, 
            Rectangle clipBounds,
			Graphics graphics, 
            IRender render, PaintPart parts)
        {
            this.grid = grid;
            this.row = row;
            this.font = font;
            this.appearance = appearance;
            this.rowSelectorAppearance = rowSelectorAppearance;
            this.bounds = bounds;
            this.spaceAfterLastColumn = spaceAfterLastColumn;
            this.clipBounds = clipBounds;
            this.graphics = graphics;
            this.render = render;
            this.parts = parts;
        }

        /// <summary>
        /// Грид
        /// </summary>
        public Grid Grid
        {
            get { return grid; }
        }

        /// <summary>
        /// Строка
        /// </summary>
        public Row Row
        {
            get { return row; }
        }

        /// <summary>
        /// Область контрола для рисования
        /// </summary>
        public Rectangle RowSelectorBounds
        {
            get { return row.RowSelectorBounds; }
        }

        /// <summary>
        /// Получить область рисования группы ячеек
        /// </summary>
        public Rectangle HierarchyBounds
        {
            get { return row.HierarchicalIndent; }
        }


        /// <summary>
        /// Параметры внешнего вида детальной записи
        /// </summary>
        public Appearance Appearance
        {
            get { return this.appearance; }
        }

        /// <summary>
        /// Параметры внешнего вида заголовка записи
        /// </summary>
        public Appearance RowSelectorAppearance
        {
            get { return rowSelectorAppearance; }
        }

        /// <summary>
        /// Прямоугольник, в который рисуется запись
        /// </summary>
        public Rectangle Bounds
        {
            get { return bounds; }
        }

        /// <summary>
        /// Область после последней колонки
        /// </summary>
        public Rectangle SpaceAfterLastColumn
        {
            get { return spaceAfterLastColumn; }
        }

        /// <summary>
        /// Прямоугольник, в пределах которого может идти отрисовка. 
        /// Полный прямоугольник, в котором может идти отрисовка записей
        /// </summary>
        public Rectangle ClipBounds
        {
            get { return clipBounds; }
        }

        /// <summary>
        /// Графика
        /// </summary>
        public Graphics Graphics
        {
            get { return graphics; }
        }

        /// <summary>
        /// Шрифт
        /// </summary>
        public Font Font
        {
            get { return font; }
            set { font = value; }
        }

        /// <summary>
        /// Рендер
        /// </summary>
        public IRender Render
        {
            get { return render; }
            set { render = value; }
        }


        /// <summary>
        /// Части ячейки, которые нужно отрисовать. Обратите внимание, что это только указание к отрисовке, и нужно 
        /// рассматривать это как рекомендацию по нарисованным частям a не множество частей, которые должны быть отрисованы
        /// </summary>
        public PaintPart Parts
        {
            get { return parts; }
            set { parts = value; }
        }

        /// <summary>
        /// Признак отрисовки
        /// </summary>
        public bool Handled
        {
            get { return handled; }
            set { handled = value; }
        }

        /// <summary>
        /// Отрисовать все
        /// </summary>
        public void PaintAll()
        {
            // Cells are painted whatever the flags say, and before everything else, so the
            // selector, lines and frames are drawn over them.
            PaintCells();
            if ((parts & PaintPart.RowSelector) != 0)
            {
                PaintRowSelectorBackground();
                // Selector images are drawn only when the RowSelector flag is also set.
                if ((parts & PaintPart.RowSelectorImages) != 0)
                {
                    PaintRowSelectorImages();
                }
            }

            if ((parts & PaintPart.HierarchicalLinesBackground) != 0)
            {
                PaintHierarchyBackground();
            }

            if ((parts & PaintPart.HorizontalLines) != 0)
            {
                PaintHorizontalLine();
            }


            if ((parts & PaintPart.Selection) != 0)
            {
                PaintSelection();
            }

            if ((parts & PaintPart.Focus) != 0)
            {
                PaintFocus();
            }
        }

        /// <summary>
        /// Paint horizontal lines
        /// </summary>
        private void PaintHorizontalLine()
        {
            // Same span as the horizontal line in group rows: from the selector's right edge to
            // Bounds.Left, clipped, drawn on the last pixel row of Bounds.
            int xStart = Math.Max(RowSelectorBounds.Right, ClipBounds.Left);
            int xEnd = Math.Min(Bounds.Left, ClipBounds.Right);
            if (xStart < xEnd)
            {
                using (Pen pen = new Pen(this.Grid.Appearance.HorizontalLinesColor))
                {
                    Graphics.DrawLine(pen, new Point(xStart, Bounds.Bottom - 1), new Point(xEnd - 1, Bounds.Bottom - 1));
                }
            }
        }

        /// <summary>
        /// Нарисовать ячейки
        /// </summary>
        public void PaintCells()
        {
            // The grid's implementation receives these arguments and draws the row's cells from
            // them.
            grid.impl.PaintCells(this);
        }

        /// <summary>
        /// Отрисовать RowSelector
        /// </summary>
        public void PaintRowSelectorBackground()
        {
            Rectangle selectorRect = RowSelectorBounds;
            Rectangle intersectBounds = selectorRect;
            // The intersection only decides visibility; the whole selector rectangle is drawn.
            intersectBounds.Intersect(ClipBounds);

            if (intersectBounds.Width > 0 && intersectBounds.Height > 0)
            {
                render.DrawCaption(rowSelectorAppearance, ElementState.Normal, selectorRect, BorderSide.All, Graphics);
            }
        }

        public void PaintRowSelectorImages()
        {
            Rectangle selectorRect = RowSelectorBounds;
            Rectangle intersectBounds = selectorRect;
            intersectBounds.Intersect(ClipBounds);

            if (intersectBounds.Width > 0 && intersectBounds.Height > 0)
            {
                Image icon = null;
                // The focus marker wins over the add-row icon; all other rows get no icon.
                if (row.Focused)
                {
                    icon = Resources.bullet_triangle_blue;
                }
                else if (row.node.IsAddDataRow)
                {
                    icon = Resources.icon_add;
                }

                if (icon != null)
                {
                    // Fixed centered, unstretched settings keep the icon's size regardless of the
                    // selector's height.
                    ImageSettings settings = new ImageSettings();
                    settings.Stretch = ImageStretch.NotSet;
                    settings.Alignment = ContentAlignment.MiddleCenter;
                    render.DrawImage(icon, settings, selectorRect, Graphics);
                }
            }
        }

        /// <summary>
        /// Нарисовать области для раскрытия
        /// </summary>
        public void PaintHierarchyBackground()
        {
            Rectangle hierarchyBounds = HierarchyBounds;
            // Only the visible part of the indent is filled, using the state-blended color.
            hierarchyBounds.Intersect(ClipBounds);
            if (hierarchyBounds.Height > 0 && hierarchyBounds.Width > 0)
            {
                render.Fill(FinalHierarchyBackgroundColor, hierarchyBounds, Graphics);
            }
        }


        /// <summary>
        /// Отрисовать обрамление для фокусной записи
        /// </summary>
        public void PaintFocus()
        {
            // Drawn only in row focus mode and only for the focused row.
            if (row != null && Grid.FocusSettings.Mode.Equals(FocusMode.Row) && row.Focused)
            {
                if (bounds.Width > 0 && bounds.Height > 0)
                {
                    int selectorWidth = grid.RowSelector.Visible ? grid.RowSelector.Width : 0;
                    // The frame spans from the selector's right edge to the full client width, not
                    // just the row's Bounds.
                    Rectangle focusBounds = new Rectangle(selectorWidth, bounds.Top, grid.ClientRectangle.Width - selectorWidth, this.bounds.Height);
                    // Opaque focus color; dotted while selection is enabled, solid otherwise.
                    ControlPaint.DrawBorder(graphics, focusBounds, Color.FromArgb(255, FocusColor), this.Grid.Selection.Enabled ? ButtonBorderStyle.Dotted : ButtonBorderStyle.Solid);
                }
            }
        }

        /// <summary>
        /// Отрисовать обрамление для выделенной записи
        /// </summary>
        public void PaintSelection()
        {
            if (row != null && row.Selected)
            {
                if (row.Selected)
                {
                    int selectorWidth = grid.RowSelector.Visible ? grid.RowSelector.Width : 0;
                    Rectangle temp = this.bounds;
                    // Stretches left to the selector edge while keeping the right edge. For
                    // example, X=60 and width 200 with a 20-wide selector give X=20 and width 240.
                    temp.Width += Math.Max(0, bounds.X - selectorWidth);
                    temp.X = selectorWidth;
                    render.DrawFrame(Color.FromArgb(255, SelectionColor), temp, ButtonBorderStyle.Solid, BorderSide.Left | BorderSide.Right, Graphics);
                }

                // A null neighbor counts as unselected. Top and bottom edges appear only at the
                // ends of a run of selected rows, so the run shares one frame.
                Row previousRow = grid.Rows[row.VisibleIndex - 1];
                bool noPreviousSelection = previousRow == null ? true : !previousRow.Selected;
                Row nextRow = grid.Rows[row.VisibleIndex + 1];
                bool noNextSelection = nextRow == null ? true : !nextRow.Selected;
                BorderSide borderSides = (noPreviousSelection ? BorderSide.Top : BorderSide.None) | (noNextSelection ? BorderSide.Bottom : BorderSide.None);
                Rectangle selectionCap = bounds;
                selectionCap.X = this.grid.RowSelector.Visible ? this.grid.RowSelector.Width : 0;
                // The cap spans only from the selector edge to Bounds.X.
                selectionCap.Width = bounds.X - selectionCap.X;
                render.DrawFrame(Color.FromArgb(255, SelectionColor), selectionCap, ButtonBorderStyle.Solid, borderSides, Graphics);
            }
        }

        /// <summary>
        /// Получить цвет для заполнения области группы ячеек свойства c учетом его состояния
        /// </summary>
        public Color FinalHierarchyBackgroundColor
        {
            get
            {
                // Starts from the theme-aware grid back color, then blends focus and selection,
                // each only when that part is requested and the row is in that state.
                Color backColor = BackColor;
                if (row != null && (parts & PaintPart.Focus) != 0 && row.Focused && Grid.FocusSettings.Mode.Equals(FocusMode.Row))
                {
                    backColor = PaintHelper.AlphaBlend(backColor, FocusColor);
                }

                if (row != null && (parts & PaintPart.Selection) != 0 && row.Selected)
                {
                    backColor = PaintHelper.AlphaBlend(backColor, SelectionColor);
                }

                // Applied last, so the adding-row tint lies over the focus and selection blends.
                // It needs both an add-row node, reached indirectly, and a non-null data object.
                if (row != null && row.node.IsAddDataRowIndirectly && row.DataObject != null)
                {
                    backColor = PaintHelper.AlphaBlend(backColor, Preferences.Grid.AddingDataRowColor);
                }

                return backColor;
            }
        }

        Color SelectionColor
        {
            get
            {
                Color selectionColor = grid.Selection.Color;
                // The theme's selection color replaces only the default selection color; an
                // explicit one is kept.
                if (grid.Theme != null && object.Equals(selectionColor, Preferences.Grid.SelectionColor))
                {
                    selectionColor = grid.Theme.Renderer.GridRenderer.Appearance.Selection;
                }

                return selectionColor;
            }
        }

        Color FocusColor
        {
            get
            {
                Color focusColor = grid.FocusSettings.Color;
                // The theme's focus color replaces only the default focus color.
                if (grid.Theme != null && object.Equals(focusColor, Preferences.Grid.FocusColor))
                {
                    focusColor = grid.Theme.Renderer.GridRenderer.Appearance.Focus;
                }

                return focusColor;
            }
        }

        Color BackColor
        {
            get
            {
                Color backColor = grid.BackColor;
                // False from ShouldSerializeBackColor means no explicit BackColor was set, so the
                // theme's back color is used.
                if (this.grid.Theme != null && !grid.ShouldSerializeBackColor())
                {
                    backColor = this.grid.Theme.Renderer.GridRenderer.Appearance.BackColor;
                }

                return backColor;
            }
        }
    }
}
