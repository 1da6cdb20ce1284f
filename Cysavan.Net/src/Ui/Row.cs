using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Cysavan.Net.Data;
using Cysavan.Net.Exceptions;
using Cysavan.Net.Internal;

namespace Cysavan.Net.Ui
{
    /// <summary>Представляет строку в таблице.</summary>
    public sealed class Row
    {
        #region Public namespace

        /// <summary>Представляет упорядоченную коллекцию, элементами которой является только видимые строки.</summary>
        /// <remarks>Коллекция доступная только для чтения.</remarks>
        public sealed class VisibleRowCollection: IEnumerable<Row>
        {
            private readonly Node owner;

            internal VisibleRowCollection(Node owner)
            {
                this.owner = owner;
            }

            /// <summary>Возвращает количество видимых строк в коллекции.</summary>
            /// <returns>Количество видимых строк в коллекции.</returns>
            public int Count
            {
                get
                {
                    if (!owner.Visible)
                    {
                        return 0;
                    }
                    return owner.VisibleChildren;
                }
            }

            /// <summary>
            /// Возвращает количество всех видимых строк как и самой строки так и их дочерних строк в
            /// коллекции.
            /// </summary>
            /// <returns>Количество видимых строк в коллекции.</returns>
            public int TotalCount
            {
                get
                {
                    if (!owner.Visible)
                    {
                        return 0;
                    }
                    return owner.TotalVisibleChildren;
                }
            }

            /// <summary>Возвращает видимую строку по индексу.</summary>
            /// <param name="index">Индекс извлекаемой строки.</param>
            /// <returns>Видимая строка.</returns>
            public Row this[int index]
            {
                get
                {
                    if (index >= 0 && index < owner.VisibleChildren)
                    {
                        int at = 0;
                        int thisIndex = 0;

                        foreach (Node child in owner.NodeContainer)
                        {
                            if (!child.Visible)
                            {
                                at++;
                                continue;
                            }

                            if (owner.VisibleChildren + at == owner.ChildrenCount)
                            {
                                return owner.NodeContainer[index + at].Row;
                            }

                            if (thisIndex == index)
                            {
                                return child.Row;
                            }
                            thisIndex++;
                        }
                    }
                    return null;
                }
            }

            IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            /// <summary>Возвращает интерфейс IEnumerator.</summary>
            /// <returns>Интерфейс IEnumerator.</returns>
            public IEnumerator<Row> GetEnumerator()
            {
                return new Enumerator(owner);
            }

            private struct Enumerator: IEnumerator<Row>
            {
                private readonly Node owner;
                private Row current;

                public Enumerator(Node owner)
                {
                    this.owner = owner;
                    current = null;
                }

                public void Dispose()
                {
                }

                public bool MoveNext()
                {
                    if (current == null)
                    {
                        Node child = owner.FirstVisibleChild;
                        current = child != null ? child.Row : null;
                        return current != null;
                    }

                    current = current.NextVisible;
                    return current != null;
                }

                public void Reset()
                {
                    current = null;
                }

                object IEnumerator.Current
                {
                    get { return Current; }
                }

                public Row Current
                {
                    get { return current; }
                }
            }
        }

        #endregion

        internal Node node;

        internal IContextLayout layout;

        private int layoutVersion;

        private Rectangle bounds = Rectangle.Empty;

        internal Row(Node node, IContextLayout layout)
        {
            this.node = node;
            this.layout = layout;
            this.layoutVersion = layout != null ? layout.Version - 1 : -1;
        }

        /// <summary>Грид которому принадлежит строка.</summary>
        public Grid Grid
        {
            get
            {
                if (node.PrivateContext == null)
                {
                    return null;
                }
                return node.PrivateContext.Grid;
            }
        }

        /// <summary>Объект позиционируемый в строке.</summary>
        /// <remarks>
        /// Источником свойства могут быть типы основанные на интерфейсах:
        /// <see cref="IBindingList"/>, <see cref="ICustomTypeDescriptor"/> и прочие.
        /// </remarks>
        public object DataSource
        {
            get { return node.DataSource; }
            set { node.DataSource = value; }
        }

        /// <summary>Значение указывающее, находится ли строка в видимой области окна.</summary>
        /// <remarks>
        /// Данное свойство возвращает значение показывающее, попадает ли строка в
        /// видимую область окна без учёта фиксированной области (<see cref="Preferences.RowsFlow"/> = <see cref=
        /// "RowsFlow.Straight"/>).
        /// </remarks>
        public bool IsInVisibleBounds
        {
            get { return (Bounds.Height > 0 && Bounds.Width > 0); }
        }

        /// <summary>Возвращет ячейку по идентификатору идентификатора колонки для текущей строки.</summary>
        /// <param name="id">Значение идентификатора колонки.</param>
        /// <returns>Ячейку по идентификатору идентификатора колонки для текущей строки.</returns>
        public Cell this[string id]
        {
            get
            {
                Header header = Header;
                Column column = header != null ? header[id] : null;
                return new Cell(this, column);
            }
        }

        /// <summary>Возвращет ячейку по идентификатору индекса колонки для текущей строки.</summary>
        /// <param name="indexId">Значение идентификатора индекса колонки.</param>
        /// <returns>Ячейку по идентификатору идентификатора колонки для текущей строки.</returns>
        public Cell this[int indexId]
        {
            get
            {
                Header header = Header;
                Column column = header != null ? header[indexId] : null;
                return new Cell(this, column);
            }
        }

        internal Cell this[Column column]
        {
            get
            {
                if (column != null)
                {
                    Header header = Header;
                    if (header == null || column.Header != header)
                    {
                        throw new ArgumentException("The column is from another table.", "column");
                    }
                }
                return new Cell(this, column);
            }
        }

        /// <summary>Заголовок строки.</summary>
        public Header Header
        {
            get { return node.Header; }
        }

        /// <summary>Внешний вид строки.</summary>
        public Appearance Appearance
        {
            get
            {
                #region Checks

                Grid grid = Grid;
                if (grid == null)
                {
                    return null;
                }
                #endregion

                #region Initialization

                VirtualAppearance.ChangedListener handler = null;

                Header header = Header;
                bool isOddIndex = VisibleIndex%2 == 0;
                long container_key = node._key;
                PropertyAppearance state = grid._impl.CellAppearanceInRows;
                Appearance appearance = node.IsGroup
                                        ? grid.Appearance.ShouldSerializeGroupRows() || grid.Theme == null
                                          ? grid.Appearance.GroupRows
                                          : grid.Theme.Renderers.GridRenderer.Appearance.GroupRow
                                        : header != null
                                          ? isOddIndex
                                            ? header._impl.GetFinalEvenAppearance()
                                            : header._impl.GetFinalOddAppearance()
                                          : isOddIndex
                                            ? grid._impl.GetFinalEvenAppearance()
                                            : grid._impl.GetFinalOddAppearance();

                if (handler == null)
                {
                    handler = () =>
                          {
                              Invalidate();
                              Grid currentGrid = Grid;
                              if (currentGrid != null && !currentGrid.IsDisposed)
                              {
                                  currentGrid._impl.FireRowAppearanceChanged(this);
                              }
                          };
                }

                #endregion

                return new VirtualAppearance(container_key, state, appearance, handler);
            }
        }

        /// <summary>Родительская строка, если таковая имеется.</summary>
        public Row Parent
        {
            get
            {
                if (node.Parent == null)
                {
                    return null;
                }
                if (node.Parent.Parent == null)
                {
                    return null;
                }
                return node.Parent.Row;
            }
        }

        /// <summary>Дочерние строки для текущей строки.</summary>
        public NodeCollection Children
        {
            get { return new NodeCollection(node); }
        }

        /// <summary>
        /// Значение, указывающее существуют ли дочерние строки, которые попадают под условие
        /// отбора.
        /// </summary>
        public bool HasNonFilteredChildren
        {
            get
            {
                if (node.Dispatcher.SynchronizationRequired)
                {
                    Node.HasNonFilteredChildrenTask query = new Node.HasNonFilteredChildrenTask(node);
                    node.Dispatcher.SyncDispatch(query);
                    return query.Result;
                }

                return Node.HasNonFilteredChildrenTask.SafeHasNonFilteredChildren(node);
            }
        }

        /// <summary>Уровень вложенности строки.</summary>
        public int Level
        {
            get { return node.Level; }
        }

        /// <summary>Индекс строки в видимом порядке в управлюящем элементе.</summary>
        public int VisibleIndex
        {
            get { return node.RowIndex; }
        }

        /// <summary>Индекс строки в дочерней коллекции родительской строки.</summary>
        public int ChildIndex
        {
            get
            {
                if (node.Dispatcher.SynchronizationRequired)
                {
                    Node.GetChildIndexTask query = new Node.GetChildIndexTask(node);
                    node.Dispatcher.SyncDispatch(query);
                    return query.Index;
                }

                return Node.GetChildIndexTask.Execute(node);
            }
            set { node.MoveChild(value); }
        }

        /// <summary>Индекс строки в только видимой коллекции родительской строки.</summary>
        public int VisibleChildIndex
        {
            get
            {
                if (node.Dispatcher.SynchronizationRequired)
                {
                    Node.GetVisibleChildIndexTask query = new Node.GetVisibleChildIndexTask(node);
                    node.Dispatcher.SyncDispatch(query);
                    return query.Index;
                }

                return Node.GetVisibleChildIndexTask.Execute(node);
            }
            set
            {
                bool success;
                if (node.Dispatcher.SynchronizationRequired)
                {
                    Node.SetVisibleChildIndexTask query = new Node.SetVisibleChildIndexTask(node, value);
                    node.Dispatcher.SyncDispatch(query);
                    success = query.Success;
                }
                else
                {
                    success = Node.SetVisibleChildIndexTask.Execute(node, value);
                }

                if (!success)
                {
                    ExceptionManager.Throw(OutOfRangeExceptionType.IndexOutOfRange);
                }
            }
        }

        /// <summary>Индекс строки при построении слоя, до любой сортировки.</summary>
        /// <remarks>Данное свойство доступно только для чтения.</remarks>
        public int DataSourceIndex
        {
            get
            {
                if (node.Dispatcher.SynchronizationRequired)
                {
                    Node.GetDataSourceIndexTask query = new Node.GetDataSourceIndexTask(node);
                    node.Dispatcher.SyncDispatch(query);
                    return query.Index;
                }

                return Node.GetDataSourceIndexTask.Execute(node);
            }
        }

        /// <summary>Отвечает за позиционирование строк.</summary>
        /// <returns>Положение строки.</returns>
        /// <remarks>
        /// <para>
        /// Активное только при значении <see cref="Preferences.RowsFlow"/> равном
        /// <see cref="RowsFlow.Straight"/>.
        /// </para>
        /// <para>
        /// Строки с указанным положением строки будут располагться друг за-другом в отдельной непрокручиваемой области;
        /// если оставшись пустым то строка сроллится вместе с той что выше ее и после нее.
        /// </para>
        /// </remarks>
        public RowDockStyle Dock
        {
            get
            {
                if (node.Dispatcher.SynchronizationRequired)
                {
                    Node.GetRowDockStyleTask query = new Node.GetRowDockStyleTask(node);
                    node.Dispatcher.SyncDispatch(query);
                    return query.RowDockStyle;
                }

                return Node.GetRowDockStyleTask.Execute(node);
            }
            set
            {
                if (node.Dispatcher.SynchronizationRequired)
                {
                    Node.SetRowDockStyleTask query = new Node.SetRowDockStyleTask(node, value);
                    node.Dispatcher.SyncDispatch(query);
                    return;
                }

                Node.SetRowDockStyleTask.Execute(node, value);
            }
        }

        /// <summary>Дочерние видимые строки.</summary>
        public VisibleRowCollection VisibleChildren
        {
            get { return new VisibleRowCollection(node); }
        }

        /// <summary>Значение указывающее на то, является ли строка первой видимой строкой среди дочерних.</summary>
        public bool IsFirstVisibleChild
        {
            get
            {
                if (Visible)
                {
                    Node parent = node.Parent;
                    if (parent != null)
                    {
                        return (parent.RowIndex + 1) == node.RowIndex;
                    }
                }
                return false;
            }
        }

        /// <summary>Значение указывающее на то, является ли строка последней видимой строкой среди дочерних.</summary>
        public bool IsLastVisibleChild
        {
            get
            {
                if (Visible)
                {
                    Node parent = node.Parent;
                    if (parent != null)
                    {
                        return node.RowIndex == (parent.RowIndex + (parent.TotalVisibleChildren - node.TotalVisibleChildren));
                    }
                }
                return false;
            }
        }

        /// <summary>Строта с видимым визуальным положением выше текущей строки.</summary>
        public Row PrevVisible
        {
            get
            {
                if (Visible)
                {
                    PrivateContext context = node.PrivateContext;
                    if (context != null)
                    {
                        int index = VisibleIndex - 1;
                        if (index >= 0)
                        {
                            for (Row scan = context.RowCollection[index]; scan != null; scan = scan.Parent)
                            {
                                if (scan.node.Parent == node.Parent)
                                {
                                    return scan;
                                }
                            }
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>Строка с видимым визуальным положением ниже текущей строки.</summary>
        public Row NextVisible
        {
            get
            {
                if (Visible)
                {
                    PrivateContext context = node.PrivateContext;
                    if (context != null)
                    {
                        int index = VisibleIndex + node.TotalVisibleChildren + 1;
                        Row row = context.RowCollection[index];
                        if (row == null || row.node.Parent != node.Parent)
                        {
                            return null;
                        }
                        return row;
                    }
                }
                return null;
            }
        }

        /// <summary>Значение указывающее видима ли в таблице строка.</summary>
        /// <remarks>
        /// Строка может быть не видна в связи с тем, что она была скрыта условиям отбора, у родительской была сложена
        /// <see cref="Expanded"/> или свойство <see cref="Visible"/> было установленно в <see langword="false"/>.
        /// </remarks>
        public bool Visible
        {
            get { return node.Visible; }
        }

        /// <summary>Значение указывающее попадает ли строка под условия отбора.</summary>
        public bool Filtered
        {
            get { return node.Filtered; }
            set { node.Filtered = value; }
        }

        /// <summary>Значение указывающее сложена или развёрнута строка.</summary>
        public bool Expanded
        {
            get { return node.Expanded; }
            set { node.Expanded = value; }
        }

        /// <summary>Значение указывающее является ли строка группой.</summary>
        public bool IsGroup
        {
            get { return node.GetIsGroupInGuiThread(); }
        }

        /// <summary>Значение указывающее выделенна ли строка.</summary>
        public bool Selected
        {
            get { return node.Selected; }
            set { node.Selected = value; }
        }

        /// <summary>Значение указывающее участвует ли строка в обработке клавиатуры.</summary>
        public bool Focused
        {
            get
            {
                if (Visible)
                {
                    PrivateContext context = node.PrivateContext;
                    if (context == null)
                    {
                        return false;
                    }
                    return context.FocusedRow == VisibleIndex;
                }
                return false;
            }
            set
            {
                if (Visible)
                {
                    PrivateContext context = node.PrivateContext;
                    if (context != null)
                    {
                        if (Focused && !value)
                        {
                            context.FocusedRow = -1;
                        }
                        else if (value)
                        {
                            context.FocusedRow = VisibleIndex;
                        }
                    }
                }
                else
                {
                    ExceptionManager.Throw(ArgumentExceptionType.CanNotFocusInvisibleRow);
                }
            }
        }

        /// <summary>Первая видимая дочерняя строка.</summary>
        public Row FirstVisibleChild
        {
            get
            {
                Node child = node.FirstVisibleChild;
                if (child == null)
                {
                    return null;
                }
                return child.Row;
            }
        }

        /// <summary>Последняя видимая дочерняя строка.</summary>
        public Row LastVisibleChild
        {
            get
            {
                Node child = node.LastVisibleChild;
                if (child == null)
                {
                    return null;
                }
                return child.Row;
            }
        }

        /// <summary>Объект соответствующий строке.</summary>
        public object DataObject
        {
            get { return node.DataAccessor.DataObject; }
        }

        /// <summary>Объект к которому привязана строка.</summary>
        public IDataAccessor DataAccessor
        {
            get { return node.DataAccessor; }
        }

        /// <summary>Значение, указывающее, является ли строка строкой пустой для вставки.</summary>
        public bool IsDataInserter
        {
            get { return node.IsAddDataRow; }
        }

        /// <summary>
        /// Объект, содержащий данные, связанные со строкой.<br></br>Хранится в памяти грида, данные не сериализуются при
        /// доставании данных из источника данных.
        /// </summary>
        public object Tag
        {
            get { return node.Tag; }
            set { node.Tag = value; }
        }

        #region Base routines

        /// <summary>Добавить строку.</summary>
        /// <param name="dataObject">Объект-данные включаемый в строку.</param>
        /// <returns>Созданная строка.</returns>
        /// <remarks>
        /// <para>Чтобы получить объект к которому привязан объект <paramref name="dataObject"/> используйте <see cref=
        /// "Row.DataObject"/> на возвращаемом значении.</para>
        /// <para>Чтобы получить прямой доступ к объекту привязки используйте <see cref="Row.DataSource"/>.</para>
        /// <para>
        /// Вы можете создать пользовательские привязки реализовав интерфейс <see cref="IDataAccessor
        /// "/>. Чтобы использовать пользовательский интерфейс передмайте объект, который реализует интерфейс <see cref=
        /// "IDataAccessor"/>.
        /// </para>
        /// </remarks>
        /// <example>
        /// <code>
        /// Row root = grid.Rows.Add(2343);
        ///
        /// Row child1 = root.Add(DateTime.Now);
        /// Row newChild = root.Add("test");
        ///
        /// Row childOfChild = newChild.Add(new customObject());
        ///
        /// Console.WriteLine(child1.DataObject);
        /// Console.WriteLine(child1.DataSource);
        ///
        /// Console.WriteLine(newChild.DataObject);
        /// Console.WriteLine(newChild.DataSource);
        ///
        /// grid.Rows.Add(new DataRowView());
        /// </code>
        /// </example>
        public Row Add(object dataObject)
        {
            if (dataObject == null)
            {
                throw new ArgumentNullException("dataObject");
            }

            IDataAccessor proxy = dataObject is IDataAccessor
                                  ? (IDataAccessor)dataObject
                                  : DataHelper.SelectAccessor(dataObject);

            return Add(proxy);
        }

        /// <summary>Добавить строку.</summary>
        /// <param name="collection">Коллекция данных к которой привязана строка.</param>
        /// <returns>Созданная строка.</returns>
        /// <remarks><para>Проверки:
        /// <list type="bullet">
        /// <item>
        /// <term><see cref="Grid.AllowAdding"/> добавление строк в данный элемент управления <see cref=
        /// "T:Cysavan.Net.Ui.Controls.Grid"/> разрешено.</term>
        /// </item>
        /// </list>
        /// </para></remarks>
        public Row Add(IList collection)
        {
            return Add((IDataAccessor)new ListDataAccessor(collection));
        }

        /// <summary>Добавить строку.</summary>
        /// <param name="collection">Коллекция данных к которой привязана строка.</param>
        /// <returns>Созданная строка.</returns>
        /// <remarks><para>Проверки:
        /// <list type="bullet">
        /// <item>
        /// <term><see cref="Grid.AllowAdding"/> добавление строк в данный элемент управления <see cref=
        /// "T:Cysavan.Net.Ui.Controls.Grid"/> разрешено.</term>
        /// </item>
        /// </list>
        /// </para></remarks>
        public Row Add(IDictionary collection)
        {
            return Add((IDataAccessor)new DictionaryDataAccessor(collection));
        }

        /// <summary>Добавить строку.</summary>
        /// <param name="dataAccessor">Объект управляющий созданием дочерних строк.</param>
        /// <returns>Созданная строка.</returns>
        /// <remarks><para>Проверки:
        /// <list type="bullet">
        /// <item>
        /// <term><see cref="Grid.AllowAdding"/> добавление строк в данный элемент управления <see cref=
        /// "T:Cysavan.Net.Ui.Controls.Grid"/> разрешено.</term>
        /// </item>
        /// </list>
        /// </para></remarks>
        /// <example>
        /// <code>
        /// Row root = grid.Rows.Add(2343);
        ///
        /// IDataAccessor proxy = new CustomAccessor();
        ///
        /// Row newChild = root.Add(proxy);
        /// </code>
        /// </example>
        public Row Add(IDataAccessor dataAccessor)
        {
            if (dataAccessor == null)
            {
                throw new ArgumentNullException("dataAccessor");
            }

            return node.AddRow(dataAccessor);
        }

        /// <summary>Добавляет строку к дочерней коллекции.</summary>
        /// <param name="dataObject">Объект данных, к которому привязывается строка.</param>
        /// <param name="childIndex">Позиция строки в дочерней коллекции.</param>
        /// <returns>Созданная строка.</returns>
        /// <remarks>
        /// <para>Чтобы получить объект к которому привязан объект <paramref name="dataObject"/> используйте <see cref=
        /// "Row.DataObject"/> на возвращаемом значении.</para>
        /// <para>Чтобы получить прямой доступ к объекту привязки используйте <see cref="Row.DataSource"/>.</para>
        /// <para>
        /// Существует два способа создания пользовательских привязок. Можно создать класс, обеспечивающий привязку
        /// данных по умолчанию для грида, реализовав интерфейс <see cref="IDataAccessor"/> и можно
        /// использовать пользовательские пользовательскую привязку к каждой созданной строке, тоже реализовав интерфейс
        /// <see cref="IDataAccessor"/>. В обоих случаях вам нужно лишь реализовать обязательные методы
        /// очень простые интерфейсы. Так же, можно создать класс реализующий эти интерфейсы сразу или делать это по
        /// желанию.
        /// </para>
        /// </remarks>
        /// <example>
        /// <code>
        /// Row root = grid.Rows.Add(2343);
        ///
        /// Row newChild = root.Add("test", 0); // create new child to index 0
        ///
        /// Row childOfChild = newChild.Add(new customObject(), 0); // create new child of child to index 0
        ///
        /// Console.WriteLine(newChild.DataObject);
        /// Console.WriteLine(newChild.DataSource);
        /// </code>
        /// </example>
        public Row Add(object dataObject, int childIndex)
        {
            if (dataObject == null)
            {
                throw new ArgumentNullException("dataObject");
            }

            IDataAccessor accessor = dataObject is IDataAccessor
                                     ? (IDataAccessor)dataObject
                                     : DataHelper.SelectAccessor(dataObject);
            return Add(accessor, childIndex);
        }

        /// <summary>Добавляет строку к дочерней коллекции.</summary>
        /// <param name="dataAccessor">Объект <see cref="IDataAccessor"/>, обозначающий привязку строки.
        /// </param>
        /// <param name="childIndex">Позиция строки в дочерней коллекции.</param>
        /// <returns>Созданная строка.</returns>
        /// <remarks>
        /// <para>Существует два способа создания пользовательских привязок. Можно создать класс, обеспечивающий привязку
        /// данных по умолчанию для грида, реализовав интерфейс <see cref="IDataAccessor"/> и можно
        /// использовать пользовательские пользовательскую привязку к каждой созданной строке, тоже реализовав интерфейс
        /// <see cref="IDataAccessor"/>. В обоих случаях вам нужно лишь реализовать обязательные методы
        /// очень простые интерфейсы. Так же, можно создать класс реализующий эти интерфейсы сразу или делать это по
        /// желанию.
        /// </para>
        /// </remarks>
        /// <example><code>
        /// Row root = grid.Rows.Add(2343);
        ///
        /// IDataAccessor proxy = new CustomAccessor();
        ///
        /// Row newChild = root.Add(proxy, 0); // create new child to index 0
        /// </code></example>
        public Row Add(IDataAccessor dataAccessor, int childIndex)
        {
            if (dataAccessor == null)
            {
                throw new ArgumentNullException("dataAccessor");
            }

            Node _;
            Node child = node.AddChild(childIndex, dataAccessor, out _);

            if (child == null)
            {
                throw new ArgumentOutOfRangeException("childIndex", "The child index is out of range.");
            }
            return child.Row;
        }

        /// <summary>Вставляет строку к дочерней коллекции строк в указанной позиции.</summary>
        /// <param name="index">Позиция строки в дочерней коллекции.</param>
        /// <param name="dataObject">
        /// Объект к которому привязывается строка; смотрите <see cref="Row.DataObject"/>.
        /// </param>
        /// <returns>Вставленная строка.</returns>
        /// <remarks><para>
        /// Вы можете создать пользовательские привязки реализовав интерфейс <see cref="IDataAccessor
        /// "/>. Чтобы использовать пользовательский интерфейс передмайте объект, который реализует интерфейс <see cref=
        /// "IDataAccessor"/>.
        /// </para></remarks>
        public Row Insert(int index, object dataObject)
        {
            if (dataObject == null)
            {
                throw new ArgumentNullException("dataObject");
            }

            IDataAccessor proxy = dataObject is IDataAccessor
                                  ? (IDataAccessor)dataObject
                                  : DataHelper.SelectAccessor(dataObject);

            Node _;
            Node child = node.AddChild(index, proxy, out _);
            Row row = child != null ? child.Row : null;
            return row;
        }

        /// <summary>Удаляет строку из родительской коллекции.</summary>
        /// <returns>
        /// <see langword ="true"/> если удаление строки прошло успешно, иначе <see langword="false"/>. Также если строка
        /// не является дочерней для какой-либо строки возвращает <see langword="false"/>.
        /// </returns>
        public bool Remove()
        {
            Node parent = node.Parent;
            return parent != null && parent.RemoveChild(node);
        }

        /// <summary>
        /// Удаляет все строки из дочерней коллекции. Использует метод <see cref="Row.Remove"/> для вызова всех строк из
        /// коллекции.
        /// </summary>
        public void RemoveChildren()
        {
            node.Clear();
        }

        /// <summary>Обновляет данные в таблице относительно текущей строки.</summary>
        public void Update()
        {
            node.Update(null, false);
        }

        /// <summary>Вызывает перерисовку строки.</summary>
        public void Invalidate()
        {
            Rectangle rect = Bounds;
            Grid grid = Grid;
            if (rect.Width > 0 && rect.Height > 0 && grid != null)
            {
                grid.Invalidate(new Rectangle(0, rect.Top, grid.ClientRectangle.Width, rect.Height), false);
            }
        }

        /// <summary>
        /// Разворачивает текущую строку и все дочерние строки.
        /// </summary>
        public void ExpandAll()
        {
            node.ExpandAll();
        }

        /// <summary>
        /// Сворачивает текущую строку и все дочерние строки.
        /// </summary>
        public void CollapseAll()
        {
            node.CollapseAll();
        }

        /// <summary>Делает строку видимой.</summary>
        public void EnsureVisible()
        {
            node.EnsureVisible();
        }

        public override bool Equals(object obj)
        {
            Row instance = obj as Row;
            return instance != null && node._key == instance.node._key;
        }

        public override int GetHashCode()
        {
            return node._key.GetHashCode();
        }

        #endregion

        #region Geometry

        /// <summary>Прямоугольник в который вписана строка.</summary>
        /// <remarks>Прямоугольник относительно элемента управления, в который вписана строка.</remarks>
        public Rectangle Bounds
        {
            get
            {
                if (layout != null)
                {
                    if (layoutVersion == layout.Version)
                    {
                        return bounds;
                    }

                    bounds = layout.GetBounds(node);
                    layoutVersion = layout.Version;
                    return bounds;
                }
                return Rectangle.Empty;
            }
        }

        internal void SetPrintBounds(Rectangle rectangle)
        {
            bounds = rectangle;
            if (layout != null)
            {
                layoutVersion = layout.Version;
            }
        }

        public Rectangle RowSelectorBounds
        {
            get
            {
                Grid grid = node.PrivateContext != null ? node.PrivateContext.Grid : null;
                if (grid != null)
                {
                    Rectangle row = Bounds;
                    if (!row.IsEmpty)
                    {
                        int selectorWidth = grid.RowSelector.Visible ? grid.RowSelector.Width : 0;

                        row.X = 0;
                        row.Width = selectorWidth;
                        if (grid._impl.IsRightToLeft)
                        {
                            row.X = grid.ClientRectangle.Right - row.Width;
                        }
                        return row;
                    }
                }

                return Rectangle.Empty;
            }
        }

        /// <summary>
        /// Прямоугольник, в который вписывается кнопка-переключатель, отвечающая за раскрытие и
        /// сворачивание дочерних строк текущей строки.
        /// </summary>
        /// <remarks>
        /// Прямоугольник может не вписываться в любой из возможных состояний. Содержит
        /// нулевую длину и ширину и пространственные координаты 0 0.
        /// </remarks>
        public Rectangle ExpandButtonBounds
        {
            get
            {
                Rectangle rectBound = Bounds;
                if (!Equals(rectBound, Rectangle.Empty))
                {
                    Grid.GridHierarchy hierarchy = Grid.Hierarchy;
                    switch (hierarchy.ButtonBehaviour)
                    {
                        case ExpansionButtonBehaviour.ShowAlways:
                        case ExpansionButtonBehaviour.ShowHover:
                        case ExpansionButtonBehaviour.HideWhenNoChildren:
                            int buttonWidth = hierarchy.ButtonWidth;
                            if (buttonWidth > 0)
                            {
                                Grid gridControl = Grid;
                                if (gridControl != null && gridControl._impl.IsRightToLeft)
                                {
                                    rectBound.X = rectBound.Right;
                                    rectBound.Width = buttonWidth;
                                }
                                else
                                {
                                    rectBound.X = rectBound.Left - buttonWidth;
                                    rectBound.Width = buttonWidth;
                                }
                                break;
                            }
                            rectBound = Rectangle.Empty;
                            break;
                        default:
                            rectBound = Rectangle.Empty;
                            break;
                    }
                }
                return rectBound;
            }
        }

        public Rectangle HeaderBounds
        {
            get
            {
                Header header = Header;
                if (!Visible || Level < 1 || header == null || !header.Visible)
                {
                    return Rectangle.Empty;
                }

                Node parentNode = node.Parent.FirstVisibleChild;
                Rectangle rect = parentNode != null ? parentNode.Row.Bounds : Rectangle.Empty;
                Rectangle empty = Rectangle.Empty;

                if (!empty.Equals(rect))
                {
                    int headerHeight = header.Height;
                    rect.Y -= header.Spacing.Bottom + headerHeight;
                    rect.Height = headerHeight;
                    return rect;
                }
                return Rectangle.Empty;
            }
        }

        /// <summary>
        /// Прямоугольник области между крайне левым видимой графически колонной и областью отображения данных в
        /// элементе управления.
        /// </summary>
        /// <remarks>
        /// Для режима RTL возвращет область справа.
        /// </remarks>
        public Rectangle HierarchicalIndent
        {
            get
            {
                Rectangle rect = Bounds;

                Grid grid = Grid;
                if (grid != null)
                {
                    Grid.GridRowSelector rowSelector = Grid.RowSelector;
                    int actualRowSelectorWidth = rowSelector != null && rowSelector.Visible ? rowSelector.Width : 0;

                    bool isrtl = grid._impl.IsRightToLeft;

                    if (!isrtl)
                    {
                        rect.Width = (rect.X - actualRowSelectorWidth);
                        rect.X = actualRowSelectorWidth;
                    }
                    else
                    {
                        int oneLeft = 0;
                        Rectangle bound = grid._impl.ScrollableContext.Bounds;
                        int leftMaxest = bound.Right;
                        Rectangle r = Bounds;
                        int oneRight = Math.Max(oneLeft, leftMaxest - r.Right);
                        rect.X = Math.Max(0, grid._impl.ScrollableContext.Bounds.Right - oneRight);
                        rect.Width = Math.Max(0, oneRight - actualRowSelectorWidth);
                    }
                }

                return rect;
            }
        }

        /// <summary>Высота строки в пикселях.</summary>
        public int Height
        {
            get { return node.Height; }
            set { node.Height = value; }
        }

        /// <summary>
        /// Вычисляет идеальную высоту строки, необходимую для правильного отображения текущих данных, основанных на
        /// текущих данных в строке.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Метод вычисляет идеальную высоту строки и устанавлиевает её в значении свойства
        /// <see cref="Row.Height"/>. Строки, которые находятся в фиксированной области, не получат адаптации в высоте.
        /// Если адаптация высоты отдельной ячейки требует большей высоты, чем текущая высота строки, то высота строки
        /// автоматически увеличивается.
        /// </para>
        /// <para>
        /// Даже если вы адаптируете высоту только одной строки, ширина будет масштабирована автоматически зависимости от
        /// высоты строки(-ок). Ячейкам во всех столбцах, пересекающихся с рассматриваемой строкой, будут иметь
        /// одинаковую высоту в их строках.
        /// </para>
        /// <para>
        /// Вычисление производится на основе доступных строковых ресурсов — нет необходимости обрабатывать события
        /// рендеринг. В случае, если ячейка содержит изображения, событие
        /// <see cref="Grid.Paint"/> вызывается и используется только для рассчета.
        /// </para>
        /// </remarks>
        /// <example>
        /// <para>Простейший пример установки всем строкам таблицы идеальной высоты</para>
        /// <code>
        /// for (int i = 0; i &lt; grid.VisibleRowCount; i++)
        /// {
        ///     grid.Rows[i].Adjust();
        /// }
        /// </code>
        /// </example>
        public void Adjust()
        {
            if (Adjustable)
            {
                Header header = Header;
                if (header != null)
                {
                    int height = Preferences.Grid.RowDefaultHeight;
                    foreach (Column column in header.VisibleColumns)
                    {
                        Cell row = this[column];
                        if (row != null)
                        {
                            height = Math.Max(height, row.OptimalHeight);
                        }
                    }
                    Height = height;
                }
            }
        }

        /// <summary>
        /// Значение указывающее, разрешено ли <see cref="Adjust"/> изменять высоту данной строки.
        /// </summary>
        public bool Adjustable
        {
            get { return node.Adjustable; }
            set { node.Adjustable = value; }
        }

        /// <summary>Вызывает перерисовку области цветового заголовка.</summary>
        /// <remarks>
        /// Данный метод вызывет для элемента управления <see cref="Grid"/> перерисовку области элементов, отображаемых
        /// цветом находящихся перед заголовком строки.
        /// Элемент управления будет перерисовываться только при установленной иерархической структуре объекта <see cref
        /// = "Grid"/> и наличии у строк явного заголовка <see cref="HeaderBounds"/> с ненулевой высотой.
        /// </remarks>
        public void InvalidateHeader()
        {
            Rectangle header = HeaderBounds;
            if (header.Height > 0 && header.Width > 0)
            {
                Grid grid = node.PrivateContext != null ? node.PrivateContext.Grid : null;
                if (grid != null)
                {
                    header.X = 0;
                    header.Width = grid.Width;
                    grid.Invalidate(header, false);
                }
            }
        }

        #endregion
    }
}
