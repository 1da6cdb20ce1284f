/*
 * Provides the Visual Studio design-time experience for the Grid control: smart-tag action lists,
 * layout save/load, data source selection, and a painted splash or sample view. Initialize fills
 * the grid with a deep tree of sample rows, hooks grid events and starts a timer that repaints
 * headers in batches. OnPaintBackground either paints those sample rows with a version caption, or
 * paints a logo screen listing help topics taken from HTML files that the static constructor
 * unpacks into a temp folder. GetFeatureUnderCursor repeats that list layout in measure-only mode,
 * so hit testing, cursor changes and clicks line up with the painted links. Property changes made
 * from the smart tags go through designer transactions and change notifications so they can be
 * undone and are serialized.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Reflection;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.Xml.Serialization;

using Cysavan.Net.Data;
using Cysavan.Net.Internal;
using Cysavan.Net.Internal.Licensing;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Design
{
	/// <summary>
	/// .Net Grid designer
	/// </summary>
	public class GridDesigner : ControlDesigner
	{
		#region Nested Classes

		/// <summary>
		/// List of action items that open the grid configuration editors
		/// </summary>
		public class EditHeaderActionList : System.ComponentModel.Design.DesignerActionList
		{
			/// <summary>
			/// The designer whose grid the editor dialogs are opened against.
			/// </summary>
			private readonly GridDesigner _owner;

			/// <summary>
			/// Initializes a new instance of the <see cref="EditHeaderActionList" /> class.
			/// </summary>
			/// <param name="owner">The owner.</param>
			public EditHeaderActionList(GridDesigner owner)
				: base(owner.Component)
			{
				_owner = owner;
			}

			/// <summary>
			/// Configures the header.
			/// </summary>
			public void ConfigureHeader()
			{
				// Each Configure method opens the same dialog class on a different page, centers
				// it on the screen under the cursor, and shows it modally, owned by the grid.
				var designer = new GridDesignerForm(GridDesignerForm.Type.Headers) { Component = _owner._grid };
				AdjustPosition(designer);
				designer.ShowDialog(_owner._grid);
			}

			/// <summary>
			/// Configures the appearance.
			/// </summary>
			public void ConfigureAppearance()
			{
				var designer = new GridDesignerForm(GridDesignerForm.Type.Appearance) { Component = _owner._grid };
				AdjustPosition(designer);
				designer.ShowDialog(_owner._grid);
			}

			/// <summary>
			/// Configures the behavior.
			/// </summary>
			public void ConfigureBehavior()
			{
				var designer = new GridDesignerForm(GridDesignerForm.Type.Behavior) { Component = _owner._grid };
				AdjustPosition(designer);
				designer.ShowDialog(_owner._grid);
			}

			/// <summary>
			/// Configures the highlighting.
			/// </summary>
			public void ConfigureHighlighting()
			{
				var designer = new GridDesignerForm(GridDesignerForm.Type.Highlighting) { Component = _owner._grid };
				AdjustPosition(designer);
				designer.ShowDialog(_owner._grid);
			}

			/// <summary>
			/// Configures the themes.
			/// </summary>
			public void ConfigureThemes()
			{
				var designer = new GridDesignerForm(GridDesignerForm.Type.Themes) { Component = _owner._grid };
				AdjustPosition(designer);
				designer.ShowDialog(_owner._grid);
			}

			/// <summary>
			/// When implemented in a derived class, returns the array of <see cref="T:System.ComponentModel.Design.DesignerActionItem"/> objects contained in the list.
			/// </summary>
			/// <returns>
			/// An array of type <see cref="T:System.ComponentModel.Design.DesignerActionItem"/> that contains the items in this list.
			/// </returns>
			public override DesignerActionItemCollection GetSortedActionItems()
			{
				// The strings are method names that the designer action service looks up by
				// reflection, so renaming a Configure method without updating its string here
				// breaks that item. The final true also lists each item as a designer verb.
				return new DesignerActionItemCollection
				{
					new DesignerActionMethodItem(this, "ConfigureHeader", "Headers and columns", true),
					new DesignerActionMethodItem(this, "ConfigureAppearance", "Appearance", true),
					new DesignerActionMethodItem(this, "ConfigureBehavior", "Behavior", true),
					new DesignerActionMethodItem(this, "ConfigureHighlighting", "Highlighting", true),
					new DesignerActionMethodItem(this, "ConfigureThemes", "Themes", true)
				};
			}
		}

		/// <summary>
		/// List of action items with grid features and settings
		/// </summary>
		public class EditGridSettingsActionList : System.ComponentModel.Design.DesignerActionList
		{
			/// <summary>
			/// Gives the layout actions access to the designed grid and to NotifyComponentChanged.
			/// </summary>
			private readonly GridDesigner _owner;

			/// <summary>
			/// Initializes a new instance of the <see cref="EditGridSettingsActionList" /> class.
			/// </summary>
			/// <param name="owner">The owner.</param>
			public EditGridSettingsActionList(GridDesigner owner)
				: base(owner.Component)
			{
				_owner = owner;
			}

			/// <summary>
			/// Saves the layout to xml file
			/// </summary>
			public void SaveLayout()
			{
				// The dialog is disposed when the using block ends, whatever the dialog result.
				using (var saveFileDialog = new SaveFileDialog
				{
					Title = "Save .Net Grid layout",
					SupportMultiDottedExtensions = false,
					DefaultExt = "xml",
					Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*"
				})
				{
					if (saveFileDialog.ShowDialog() == DialogResult.OK)
					{
						try
						{
							// FileMode.Create truncates an existing file, so no bytes from an
							// older layout remain. Errors are reported to the user in a message
							// box.
							using (var stream = new FileStream(saveFileDialog.FileName, FileMode.Create))
							{
								// The serializer comes from a shared pool keyed by type. What is
								// written is the grid's SerializationState snapshot, not the
								// control itself.
								var xmlSerializer = XmlSerializerPool.GetXmlSerializer(typeof(Grid.GridSerializationState));
								xmlSerializer.Serialize(stream, _owner._grid.SerializationState);
								stream.Flush();
							}
						}
						catch (Exception ex)
						{
							// Only the exception message is shown. The partly written file is left
							// on disk.
							MessageBox.Show(ex.Message, "Save .Net Grid layout", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}
				}
			}

			/// <summary>
			/// Loads the layout from xml-file
			/// </summary>
			public void LoadLayout()
			{
				// An open dialog, held through the FileDialog base type despite the variable name.
				FileDialog saveFileDialog = new OpenFileDialog
				{
					Title = "Load .Net Grid layout",
					SupportMultiDottedExtensions = false,
					DefaultExt = "xml",
					Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*"
				};

				if (saveFileDialog.ShowDialog() == DialogResult.OK)
				{
					try
					{
						// FileMode.Open throws if the file no longer exists. That exception is
						// absorbed by the empty catch below.
						using (var stream = new FileStream(saveFileDialog.FileName, FileMode.Open))
						{
							var xmlSerializer = XmlSerializerPool.GetXmlSerializer(typeof(Grid.GridSerializationState));
							// The state is assigned only after deserialization succeeds, so
							// malformed XML leaves the grid unchanged. NotifyComponentChanged then
							// marks the designer as modified, so the loaded layout is written into
							// the form's code.
							_owner._grid.SerializationState = (Grid.GridSerializationState)xmlSerializer.Deserialize(stream);
							_owner.NotifyComponentChanged();
						}
					}
					catch
					{
					}
				}

			}

			/// <summary>
			/// When implemented in a derived class, returns the array of <see cref="T:System.ComponentModel.Design.DesignerActionItem"/> objects contained in the list.
			/// </summary>
			/// <returns>
			/// An array of type <see cref="T:System.ComponentModel.Design.DesignerActionItem"/> that contains the items in this list.
			/// </returns>
			public override DesignerActionItemCollection GetSortedActionItems()
			{
				// As in the other lists, these names must match the public method names of this
				// class.
				return new DesignerActionItemCollection
				{
					new DesignerActionMethodItem(this, "SaveLayout", "Save .Net Grid layout...", true),
					new DesignerActionMethodItem(this, "LoadLayout", "Load .Net Grid layout...", true)
				};
			}

		}

		/// <summary>
		/// List of action items with grid links
		/// </summary>
		public class EditGridFeaturesActionList : System.ComponentModel.Design.DesignerActionList
		{

			/// <summary>
			/// Initializes a new instance of the <see cref="EditGridFeaturesActionList" /> class.
			/// </summary>
			/// <param name="owner">The owner.</param>
			public EditGridFeaturesActionList(GridDesigner owner)
				: base(owner.Component)
			{
				
			}

			/// <summary>
			/// Shows the features.
			/// </summary>
			public void ShowFeatures()
			{
				// The help folder path is static and filled by the static constructor. The page
				// exists only if resource extraction wrote it there.
				var path = Path.Combine(_helpPath, "tutorial_0_introduction.html");
				if (!String.IsNullOrEmpty(path) && File.Exists(path))
				{
					// The same viewer form is used for the painted feature links when they are
					// clicked.
					var info = new FeatureInfo(".Net Grid features", path);
					HtmlInfoForm.ShowForm(info);
				}
			}

			/// <summary>
			/// When implemented in a derived class, returns the array of <see cref="T:System.ComponentModel.Design.DesignerActionItem"/> objects contained in the list.
			/// </summary>
			/// <returns>
			/// An array of type <see cref="T:System.ComponentModel.Design.DesignerActionItem"/> that contains the items in this list.
			/// </returns>
			public override DesignerActionItemCollection GetSortedActionItems()
			{
				// A single entry that opens the introduction page in the HTML viewer.
				return new DesignerActionItemCollection
				{
					new DesignerActionMethodItem(this, "ShowFeatures", ".Net Grid features", true)
				};
			}

			
		}


		/// <summary>
		/// List of action items with data source options
		/// </summary>
		[ComplexBindingProperties("DataSource", "DataMember")]
		public class GridChooseDataSourceActionList : System.ComponentModel.Design.DesignerActionList 
		{
			/// <summary>
			/// Each property below reads from and writes to the owner's grid, never to state of its
			/// own.
			/// </summary>
			private readonly GridDesigner _owner;

			/// <summary>
			/// Initializes a new instance of the <see cref="GridChooseDataSourceActionList" /> class.
			/// </summary>
			/// <param name="owner">The owner.</param>
			public GridChooseDataSourceActionList(GridDesigner owner) 
				: base(owner.Component)
			{
				// The base constructor ties this list to the grid component, so the smart-tag
				// panel shows it for that grid.
				_owner = owner;
			}

			/// <summary>
			/// Gets or sets a value indicating whether rows can be edited in the Grid.
			/// </summary>
			public bool AllowEdit
			{
				get
				{
					// Reads straight through to the grid's data connection, so the panel always
					// shows the current value.
					return _owner._grid.DataConnection.AllowEdit;
				}
				set
				{
					// The property descriptor is taken from this action list, not from the grid.
					// Its Name becomes the undo transaction's description, and it is passed to the
					// change notifications that the transaction raises.
					using (new GridDesignerTransaction(_owner, TypeDescriptor.GetProperties(this)["AllowEdit"]))
						_owner._grid.DataConnection.AllowEdit = value;
				}
			}

			/// <summary>
			/// Gets or sets a value indicating whether new rows can be added to the Grid.
			/// </summary>
			public bool AllowNew
			{
				get
				{
					// Shown in the panel as "Enable Adding" through GetSortedActionItems.
					return _owner._grid.DataConnection.AllowNew;
				}
				set
				{
					// The helper raises component changing now and component changed on dispose,
					// so the assignment is recorded as one undoable step.
					using (new GridDesignerTransaction(_owner, TypeDescriptor.GetProperties(this)["AllowNew"]))
						_owner._grid.DataConnection.AllowNew = value;
				}
			}

			/// <summary>
			/// Gets or sets a value indicating whether rows can be removed in the Grid.
			/// </summary>
			public bool AllowRemove
			{
				get
				{
					// Reads straight through to the grid's data connection, like AllowEdit.
					return _owner._grid.DataConnection.AllowRemove;
				}
				set
				{
					// Same transaction pattern as AllowEdit and AllowNew.
					using (new GridDesignerTransaction(_owner, TypeDescriptor.GetProperties(this)["AllowRemove"]))
						_owner._grid.DataConnection.AllowRemove = value;
				}
			}

			/// <summary>
			/// Gets or sets the data source that the Grid is displaying data for.
			/// </summary>
			[AttributeProvider(typeof (IListSource))]
			public Object DataSource
			{
				get
				{
					// Returns the grid's own DataSource, so the picker starts at the current
					// binding.
					return _owner._grid.DataSource;
				}
				set
				{
					// Host and change service come from the component's site, so this setter needs
					// a sited component. If either service is missing, the value is not applied at
					// all.
					var h = _owner.Component.Site.GetService(typeof (IDesignerHost)) as IDesignerHost;
					// This descriptor belongs to the grid's own DataSource property, unlike the
					// transaction helper, which uses this list's descriptors.
					var prop = TypeDescriptor.GetProperties(_owner._grid)["DataSource"];
					var c = _owner.Component.Site.GetService(typeof (IComponentChangeService)) as IComponentChangeService;
					if (h != null && c != null)
					{
						var transaction = h.CreateTransaction("Choose DataSource transaction string");
						try
						{
							// Changing is raised before the assignment and changed after it, so
							// the undo engine records the old and new values.
							c.OnComponentChanging(_owner.Component, prop);
							_owner._grid.DataSource = value;
							c.OnComponentChanged(_owner.Component, prop, null, null);
							// Setting the transaction to null after Commit stops the finally block
							// from cancelling it. If anything above throws, the transaction stays
							// set and is rolled back.
							transaction.Commit();
							transaction = null;
						}
						finally
						{
							if (transaction != null)
							{
								transaction.Cancel();
							}
						}
					}
				}
			}
			
			/// <summary>
			/// When implemented in a derived class, returns the array of <see cref="T:System.ComponentModel.Design.DesignerActionItem"/> objects contained in the list.
			/// </summary>
			/// <returns>
			/// An array of type <see cref="T:System.ComponentModel.Design.DesignerActionItem"/> that contains the items in this list.
			/// </returns>
			public override DesignerActionItemCollection GetSortedActionItems() 
			{
				
				// The names given to DesignerActionPropertyItem must match properties of this
				// list. RelatedComponent ties each item to the grid so the panel shows them for
				// it.
				var items = new DesignerActionItemCollection();
				// add a property for the data source
				var propItem = new DesignerActionPropertyItem("DataSource", "Choose DataSource");
				propItem.RelatedComponent = _owner.Component;
				items.Add(propItem);

				// AllowEdit and AllowRemove are not added here, so the panel shows only DataSource
				// and AllowNew.
				propItem = new DesignerActionPropertyItem("AllowNew", "Enable Adding");
				propItem.RelatedComponent = _owner.Component;
				items.Add(propItem);
				
				return items;
			}
		}

		/// <summary>
		/// A disposable scope for one property change: the constructor opens a designer transaction
		/// and raises component changing, and Dispose raises component changed and commits. It is
		/// intended to be used in a using statement around a single assignment.
		/// </summary>
		private sealed class GridDesignerTransaction : IDisposable
		{
			/// <summary>
			/// All fields are set once in the constructor. The host and service stay null when the
			/// site does not offer them, and then the scope does nothing.
			/// </summary>
			private readonly GridDesigner _owner;
			private readonly PropertyDescriptor _member;
			private readonly IDesignerHost _host;
			private readonly IComponentChangeService _service;
			private DesignerTransaction _transaction;

			public GridDesignerTransaction(GridDesigner owner, PropertyDescriptor member)
			{
				_owner = owner;
				_member = member;
				_host = owner.Component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
				_service = owner.Component.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
				if (_host != null && _service != null)
				{
					// The descriptor's name is used as the transaction description shown in undo
					// history.
					_transaction = _host.CreateTransaction(member.Name);
					try
					{
						_service.OnComponentChanging(owner.Component, member);
					}
					catch
					{
						// If the changing notification throws (for example when the change is
						// refused), the transaction is cancelled before the exception is passed
						// on, so no open transaction is left behind.
						_transaction.Cancel();
						_transaction = null;
						throw;
					}
				}
			}

			public void Dispose()
			{
				try
				{
					// The transaction is null here either because a service was missing or because
					// the constructor cancelled it.
					if (_host != null && _service != null && _transaction != null)
					{
						_service.OnComponentChanged(_owner.Component, _member, null, null);
						_transaction.Commit();
						// Clearing the field after Commit keeps the finally block from cancelling
						// a committed transaction. Any exception from OnComponentChanged or Commit
						// leaves it set, so it is cancelled instead.
						_transaction = null;
					}
				}
				finally
				{
					if (_transaction != null)
					{
						_transaction.Cancel();
					}
				}
			}
		}

		#endregion Nested Classes

		#region Fields

		/// <summary>
		/// Text rendering hint used both when painting the feature list and when measuring it for
		/// hit testing. The two must match or the clickable areas drift from the drawn text.
		/// </summary>
		private const TextRenderingHint Hint = TextRenderingHint.AntiAlias;
		/// <summary>
		/// Left X of the splash title. Feature bullets sit 10 pixels to the right of it, and their
		/// text 20 pixels further.
		/// </summary>
		private const int LeftTitle = 150;
		/// <summary>
		/// Y of the first feature entry. Each later entry moves down by the height that DrawFeature
		/// returns.
		/// </summary>
		private const int ListItemYPos = 130;
		private const string TitleTest = "Threadsafe event-driven grid";
		/// <summary>
		/// Temp folder holding the extracted HTML pages. It is set only in the static constructor.
		/// </summary>
		private static readonly string _helpPath;
		/// <summary>
		/// Built lazily by ActionLists and then reused.
		/// </summary>
		private DesignerActionListCollection _actionLists;
		private Grid _grid;
		/// <summary>
		/// Set by header and column-width events and cleared by the refresh timer, which groups
		/// many events into one repaint per tick.
		/// </summary>
		private bool _needRefresh;
		private Timer _refreshTimer;
		/// <summary>
		/// Help topics in display order. Both painting and hit testing walk this list in the same
		/// order.
		/// </summary>
		private static readonly List<FeatureInfo> _features = new List<FeatureInfo>();
		#endregion Fields

		/// <summary>
		/// Unpacks every embedded resource whose name contains the namespace plus ".HtmlContent."
		/// into a per-user temp folder. Removing that prefix gives the file name, so
		/// "Cysavan.Net.Design.HtmlContent.whyus.html" becomes "whyus.html". This runs once per
		/// AppDomain, before the designer is first used.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
		static GridDesigner()
		{
			// A fixed folder under the user's temp path, shared by every designer instance in
			// every process.
			_helpPath = Path.Combine(Path.GetTempPath(), "Cysavan.Net.Design");
			var resourceName = typeof(GridDesigner).Namespace + ".HtmlContent.";
			// Any failure while extracting, even after some files were written, sets this to
			// false. Every feature path then becomes empty, and the links are drawn but clicking
			// them does nothing.
			var ok = true;
			try
			{
				if (!Directory.Exists(_helpPath))
					Directory.CreateDirectory(_helpPath);
				foreach (var resource in typeof(GridDesigner).Assembly.GetManifestResourceNames())
				{
					if (resource.Contains(resourceName))
					{
						// Removing the prefix leaves only the file name part of the resource name.
						var fileName = resource.Replace(resourceName, "");
						using (var fs = new FileStream(Path.Combine(_helpPath, fileName), FileMode.OpenOrCreate))
						using (var bw = new BinaryWriter(fs))
						using (var stream = typeof(GridDesigner).Assembly.GetManifestResourceStream(resource))
						{
							if (stream != null)
							{
								// The buffer is sized from the resource stream's length, and the
								// whole resource is written in one call.
								var buffer = new byte[stream.Length];
								stream.Read(buffer, 0, buffer.Length);
								bw.Write(buffer);
								bw.Flush();
							}
						}
					}
				}	
			}
			catch
			{
				ok = false;
			}

			// The path is built from the folder and a fixed file name, with no check that
			// extraction produced that file. An empty string marks that extraction failed.
			_features.Add(new FeatureInfo(".Net Grid: introdunction", ok ? Path.Combine(_helpPath, "tutorial_0_introduction.html") : String.Empty));
			_features.Add(new FeatureInfo(".Net Grid: features", ok ? Path.Combine(_helpPath, "tutorial_0_features.html") : String.Empty));
			_features.Add(new FeatureInfo(".Net Grid: performance", ok ? Path.Combine(_helpPath, "performance.html") : String.Empty));
			_features.Add(new FeatureInfo(".Net debugging tools", ok ? Path.Combine(_helpPath, "debugging.html") : String.Empty));
			_features.Add(new FeatureInfo("Tutorial, Part1: Data types", ok ? Path.Combine(_helpPath, "tutorial_1_datatypes.html") : String.Empty));
			_features.Add(new FeatureInfo("Tutorial, Part2: Data binding", ok ? Path.Combine(_helpPath, "tutorial_2_databinding.html") : String.Empty));
			_features.Add(new FeatureInfo("Tutorial, Part3: Event-driven model", ok ? Path.Combine(_helpPath, "tutorial_3_eventdrivenmodel.html") : String.Empty));
			_features.Add(new FeatureInfo("Tutorial, Part4: Data formatting and presentation", ok ? Path.Combine(_helpPath, "tutorial_4_formatting.html") : String.Empty));
			_features.Add(new FeatureInfo("Tutorial, Part5: Data filtering", ok ? Path.Combine(_helpPath, "tutorial_5_filtering.html") : String.Empty));
			_features.Add(new FeatureInfo("Tutorial, Part6: Data sorting", ok ? Path.Combine(_helpPath, "tutorial_6_sorting.html") : String.Empty));
			_features.Add(new FeatureInfo("Tutorial, Part7: Data grouping", ok ? Path.Combine(_helpPath, "tutorial_7_grouping.html") : String.Empty));
			_features.Add(new FeatureInfo("Tutorial, Part8: Headers and columns", ok ? Path.Combine(_helpPath, "tutorial_8_headers.html") : String.Empty));
			_features.Add(new FeatureInfo("Tutorial, Part9: Editors", ok ? Path.Combine(_helpPath, "tutorial_9_editors.html") : String.Empty));
			_features.Add(new FeatureInfo("Tutorial, Part10: Performance. Practical recommendations", ok ? Path.Combine(_helpPath, "tutorial_10_perfadvises.html") : String.Empty));
			_features.Add(new FeatureInfo("Tutorial, Part11: Real-time blotter", ok ? Path.Combine(_helpPath, "tutorial_11_blotter.html") : String.Empty));
			_features.Add(new FeatureInfo("Tutorial, Part12: Currency converter", ok ? Path.Combine(_helpPath, "tutorial_12_currency_converter.html") : String.Empty));
			_features.Add(new FeatureInfo("Tutorial, Part13: Instrument browser", ok ? Path.Combine(_helpPath, "tutorial_13_instrument_browser.html") : String.Empty));
			_features.Add(new FeatureInfo("Tutorial, Part14: Order book", ok ? Path.Combine(_helpPath, "tutorial_14_order_book.html") : String.Empty));
			_features.Add(new FeatureInfo("Why Us?", ok ? Path.Combine(_helpPath, "whyus.html") : String.Empty));
		}

		/// <summary>
		/// Gets the design-time action list collection associated with this designer and its hosted component.
		/// </summary>
		public override System.ComponentModel.Design.DesignerActionListCollection ActionLists
		{
			get
			{
				// Built once per designer. Each list keeps a reference back to this designer
				// rather than to the grid.
				if (_actionLists == null)
				{
					_actionLists = new System.ComponentModel.Design.DesignerActionListCollection();
					_actionLists.Add(new EditHeaderActionList(this));
					_actionLists.Add(new EditGridSettingsActionList(this));
					_actionLists.Add(new EditGridFeaturesActionList(this));
					_actionLists.Add(new GridChooseDataSourceActionList(this));
					// AutoShow on the first list makes the smart-tag panel open by itself when a
					// grid is added to the form.
					_actionLists[0].AutoShow = true;
				}
				return _actionLists;
			}
		}

		/// <summary>
		/// Initializes the designer with the specified component.
		/// </summary>
		/// <param name="component">The <see cref="T:System.ComponentModel.IComponent"/> to associate with the designer.</param>
		public override void Initialize(IComponent component)
		{
			// The grid is stored before base.Initialize, so anything reached from base
			// initialization can already use _grid.
			_grid = (Grid)component;
			base.Initialize(component);

			// Two sample root rows. Each data accessor gets its row after the row is created,
			// because Add is what returns the row.
			var dataAccessor  = new DesignDataAccessor(_grid);
			var dataAccessor1 = new DesignDataAccessor(_grid);
			var row  = _grid.Rows.Add(dataAccessor);
			var row1 = _grid.Rows.Add(dataAccessor1);
			dataAccessor.Row = row;
			dataAccessor1.Row = row1;
			// Each root gets a binary tree ten levels deep: 2 + 4 + ... + 1024 = 2046 descendants.
			// With the two roots that makes 4094 sample rows.
			AddRecurcively(row, 0);
			AddRecurcively(row1, 0);
			_grid.Rows.ExpandAll();
			// The predicate compares a row's nesting level with the current header count.
			// NotifyUpdate in the header handlers makes the grid apply it again when headers are
			// added or removed.
			var filter = new Filter(item => item.Level >= _grid.Headers.Count);
			_grid.HeaderAdded += (o, e) => { filter.NotifyUpdate(); _needRefresh = true; };
			_grid.HeaderRemoved += (o, e) => { filter.NotifyUpdate(); _needRefresh = true; };
			_grid.PaintBackground += OnPaintBackground;
			// Column width changes are reported to the designer host at once, so the new widths
			// are serialized. Repainting is left to the timer.
			_grid.ColumnWidthChanged += (o, e) => { NotifyComponentChanged(); _needRefresh = true; };
			_grid.MouseMove += OnMouseMove;
			_grid.MouseClick += OnMouseClick;
			_grid.Filter = filter;

			// A Windows Forms timer that ticks on the UI thread every 100 ms and checks the
			// refresh flag.
			_refreshTimer = new Timer();
			_refreshTimer.Tick += OnTimerRefreshGrid;
			_refreshTimer.Interval = 100;
			_refreshTimer.Start();
		}

		private void OnTimerRefreshGrid(object sender, EventArgs e)
		{
			// The grid may already be disposed while the timer is still running, so it is checked
			// on each tick.
			if (_grid != null && !_grid.IsDisposed)
			{
				if (_needRefresh)
				{
					foreach (var header in _grid.Headers)
					{
						header.Invalidate();
					}
					var rect = _grid.ClientRectangle;
					// The invalidated strip is the client rectangle cut to the row selector's
					// width at the left edge. When the selector is hidden the width is 0 and
					// nothing is invalidated.
					rect.Width = _grid.RowSelector.Visible ? _grid.RowSelector.Width : 0;
					if (rect.Width > 0 && rect.Height > 0)
					{
						_grid.Invalidate(rect);
					}
					// Cleared only after the repaint request, so any event between ticks leads to
					// exactly one refresh.
					_needRefresh = false;
				}
			}
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources
		/// </summary>
		/// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			// The timer is disposed on both dispose paths, so no tick runs against a disposed
			// designer.
			if (_refreshTimer != null)
			{
				_refreshTimer.Dispose();
				_refreshTimer = null;	
			}
			if (disposing)
			{
				// Only the named-method handlers are detached here. The lambda handlers attached
				// in Initialize stay subscribed.
				_grid.PaintBackground -= OnPaintBackground;
				_grid.MouseMove -= OnMouseMove;
				_grid.MouseClick -= OnMouseClick;
			}
			base.Dispose(disposing);
		}

		private void OnMouseClick(object sender, MouseEventArgs e)
		{
			// Recomputes the feature layout at the current cursor position rather than using the
			// click location from the event arguments.
			var info = GetFeatureUnderCursor();
			// An empty Content means extraction failed, so the click is ignored even though the
			// link is drawn.
			if (info != null && !String.IsNullOrEmpty(info.Content))
			{
				if ((e.Button & MouseButtons.Left) != 0)
				{
					HtmlInfoForm.ShowForm(info);
				}
			}
		}

		private void OnMouseMove(object sender, MouseEventArgs e)
		{
			var info = GetFeatureUnderCursor();
			if (info != null)
			{
				// Only shows the hand cursor. Nothing here changes the cursor back, so the grid's
				// normal cursor handling does that.
				Cursor.Current = Cursors.Hand;
			}
		}

		private void OnPaintBackground(object sender, PaintBackgroundEventArgs e)
		{
			// Caption drawn in the corner when sample rows are present. For trial or expired trial
			// licenses the license key is appended.
			var versionStr = String.Format("Cysavan .NetGrid (v. {0})", typeof(Grid).Assembly.GetName().Version);

			if (e.Grid._license is TrialLicense)
			{
				versionStr += " ";
				versionStr += e.Grid._license.LicenseKey;
			}
			else if (e.Grid._license is ExpiredTrialLicense)
			{
				versionStr += " ";
				versionStr += e.Grid._license.LicenseKey;
			}

			if (e.Grid.Rows.Count > 0)
			{
				// With rows present, the grid paints itself normally. Handled stops the default
				// background painting, then a frame and the caption are drawn on top, aligned to
				// the bottom right and not wrapped.
				e.PaintAll();
				e.Handled = true;
				GDIPlusRender.Instance.DrawFrame(Color.Black, e.Grid.ClientRectangle, ButtonBorderStyle.Solid, e.Graphics);
				using (var sf = new StringFormat())
				{
					sf.LineAlignment = StringAlignment.Far;
					sf.Alignment = StringAlignment.Far;
					sf.FormatFlags = StringFormatFlags.NoWrap;
					e.Graphics.DrawString(versionStr, SystemFonts.StatusFont, SystemBrushes.GrayText,
						_grid.ClientRectangle, sf);
				}
				return;
			}
			// Without rows, the whole area becomes the splash screen: a dark fill, the logo at the
			// origin, the title, the tagline, and the feature list.
			e.Handled = true;
			using (var brush = new SolidBrush(Color.FromArgb(21, 21, 21)))
				e.Graphics.FillRectangle(brush, e.ClipBounds);
			e.Graphics.DrawImage(Resource.logo, 0, 0);
			var oldTextRenderingHint = e.Graphics.TextRenderingHint;
			// The original hint is saved and restored at the end, so the grid's own painting is
			// not affected.
			e.Graphics.TextRenderingHint = Hint;
			using (var brush = new SolidBrush(Color.FromArgb(255, 211, 0)))
			using (var brush2 = new SolidBrush(Color.FromArgb(255, 255, 255)))
			using (var font = new Font("Tahoma", 20, FontStyle.Regular, GraphicsUnit.Pixel))
			using (var font2 = new Font("Tahoma", 16, FontStyle.Regular, GraphicsUnit.Pixel))
			using (var strFormat = new StringFormat())
			{
				e.Graphics.DrawString(".Net Grid", font, brush, LeftTitle, 50);

				// This clears the NoWrap bit: for each bit set in NoWrap, x & (x ^ bit) is 0, and
				// other bits are kept. The tagline can therefore wrap inside its rectangle.
				strFormat.FormatFlags &= strFormat.FormatFlags ^ StringFormatFlags.NoWrap;
				var rect = new Rectangle(LeftTitle, 80, e.Grid.ClientRectangle.Width - LeftTitle, 40);
				// The tagline box runs from LeftTitle to the right edge but is capped at 400
				// pixels. On a 500-pixel-wide grid it is 350 wide.
				rect.Width = Math.Min(rect.Width, 400);
				e.Graphics.DrawString(TitleTest, font2, brush2, rect, strFormat);

				// Called only to get the version line's height. It passes measureOnly as false, so
				// it also draws the version line.
				var versionHeight = DrawVersion(e.Grid, e.Graphics, false);
				var i = ListItemYPos;
				foreach (var info in _features)
				{
					Rectangle rc;
					// Every entry starts at a fixed X. The Y grows by each returned height, and
					// entries that would overlap the version line are measured but not drawn.
					var height = DrawFeature(e.Grid, e.Graphics, new Point(LeftTitle + 10, i), info.Title, versionHeight, out rc, false);
					i += height;
				}
			}
			e.Graphics.TextRenderingHint = oldTextRenderingHint;


		}

		/// <summary>
		/// Draws "Cysavan .NetGrid (v. X)" as three runs, right-aligned 10 pixels from the right
		/// edge. Only the version number is bold. Returns the line height plus 1, which DrawFeature
		/// uses as the bottom limit for links.
		/// </summary>
		private static int DrawVersion(Grid grid, Graphics g, bool measureOnly)
		{
			int result;
			var verNumStr = String.Format("v. {0}", typeof(Grid).Assembly.GetName().Version);
			var verOldStr = ")";

			if (grid._license is TrialLicense)
			{
				verOldStr += " ";
				verOldStr += grid._license.LicenseKey;
			}
			else if (grid._license is ExpiredTrialLicense)
			{
				verOldStr += " ";
				verOldStr += grid._license.LicenseKey;
			}
			using (var font1 = new Font("Tahoma", 12, FontStyle.Regular, GraphicsUnit.Pixel))
			using (var font2 = new Font("Tahoma", 12, FontStyle.Bold, GraphicsUnit.Pixel))
			using (var brush1 = new SolidBrush(Color.FromArgb(255, 211, 0)))
			using (var brush2 = new SolidBrush(Color.FromArgb(255, 255, 255)))
			{
				var sizeVer1 = g.MeasureString("Cysavan .NetGrid (", font1);
				var sizeVerNum = g.MeasureString(verNumStr, font2);
				var sizeVer2 = g.MeasureString(verOldStr, font1);
				// The three parts are measured separately so the bold number can be placed between
				// two regular parts. x is the client width minus their total width minus 10. For a
				// 600-pixel grid and parts of 100, 40 and 10 pixels, x is 450.
				var x = grid.ClientRectangle.Width - (int)(sizeVer1.Width + sizeVerNum.Width + sizeVer2.Width) - 10;
				// The integer height plus one pixel. With a measured height of 14.6 this gives 15,
				// and the line is drawn 15 pixels above the bottom edge.
				result = (int)Math.Max(sizeVer1.Height, sizeVerNum.Height) + 1;
				if (!measureOnly)
				{
					g.DrawString("Cysavan .NetGrid (", font1, brush2, x, grid.ClientRectangle.Height - result);
					g.DrawString(verNumStr, font2, brush1, x + sizeVer1.Width, grid.ClientRectangle.Height - result);
					g.DrawString(verOldStr, font1, brush2, x + sizeVer1.Width + sizeVerNum.Width, grid.ClientRectangle.Height - result);
				}
			}
			return result;
		}

		private static int DrawFeature(Grid grid, Graphics g, Point pt, string text, int versionHeight, out Rectangle clickable, bool measureOnly)
		{
			clickable = Rectangle.Empty;
			int result;
			using (var font = new Font("Tahoma", 13, FontStyle.Regular, GraphicsUnit.Pixel))
			using (var brush = new SolidBrush(Color.FromArgb(255, 255, 255)))
			using (var strFormat = new StringFormat())
			{
				strFormat.FormatFlags &= strFormat.FormatFlags ^ StringFormatFlags.NoWrap;
				
				var x = pt.X;
				// The text box starts 20 pixels right of the bullet and 4 pixels above the entry's
				// Y, and is capped at 400 wide. For x = 160 on a 500-pixel grid the width is 360.
				var rect = new Rectangle(x + 20, pt.Y - 4, grid.ClientRectangle.Width - x + 20, 30);
				rect.Width = Math.Min(rect.Width, 400);
				// Measured with wrapping at the box width, so long titles return a multi-line
				// height.
				var size = g.MeasureString(text, font, rect.Width, strFormat);
				var measuredHeight = (int)Math.Ceiling(size.Height);
				// An entry is drawn and made clickable only if its bottom stays above the version
				// line. Otherwise clickable stays empty and can never contain the cursor.
				if (pt.Y + measuredHeight < grid.ClientRectangle.Height - versionHeight)
				{
					clickable = new Rectangle(x + 20, pt.Y, (int)size.Width, (int)size.Height);
					// The clickable area starts at the entry's Y, not at the 4-pixel-higher text
					// box, and is 3 pixels shorter than the measured text. This keeps neighbouring
					// links from overlapping.
					clickable.Height -= 3;
					if (!measureOnly)
					{
						g.DrawImage(Resource.bulet, x, pt.Y);
						g.DrawString(text, font, brush, rect, strFormat);
					}
				}
				// The step to the next entry is the measured height capped at 34 pixels. It is
				// returned even for entries that were not drawn.
				result = Math.Min(measuredHeight, 34);
			}
			return result;
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		internal FeatureInfo GetFeatureUnderCursor()
		{
			FeatureInfo info = null;
			if (_grid != null && !_grid.IsDisposed)
			{
				// Uses the screen cursor position converted to client coordinates, so it works
				// from any caller, including GetHitTest.
				var pt = _grid.PointToClient(Cursor.Position);
				using (var g = _grid.CreateGraphics())
				{
					var oldTextRenderingHint = g.TextRenderingHint;
					// The same hint as OnPaintBackground, so MeasureString gives the same sizes as
					// during painting.
					g.TextRenderingHint = Hint;
					// Both calls here pass measureOnly as true, so nothing is drawn on this
					// temporary Graphics.
					var versionHeight = DrawVersion(_grid, g, true);
					var i = ListItemYPos;
					foreach (var help in _features)
					{
						Rectangle rc;
						var height = DrawFeature(_grid, g, new Point(LeftTitle + 10, i), help.Title, versionHeight, out rc, true);
						i += height;
						// The first entry whose area contains the point wins. Later entries are
						// not measured.
						if (rc.Contains(pt))
						{
							info = help;
							break;
						}
					}
					g.TextRenderingHint = oldTextRenderingHint;
				}
			}
			return info;
		}

		private void AddRecurcively(Row row, int i)
		{
			// The depth argument counts from 0. Once it reaches 10 no more children are added, so
			// the tree depth is fixed and the recursion always ends.
			if (i < 10)
			{
				var dataAccessor = new DesignDataAccessor(_grid);
				var dataAccessor1 = new DesignDataAccessor(_grid);
				var r1 = row.Add(dataAccessor);
				dataAccessor.Row = r1;
				var r2 = row.Add(dataAccessor1);
				dataAccessor1.Row = r2;
				i++;
				AddRecurcively(r1, i);
				AddRecurcively(r2, i);
			}
		}

		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "Cysavan.Net.Internal.Win32.SafeNativeMethods.GetWindowLong(System.IntPtr,System.Int32)")]
		protected override bool GetHitTest(Point point)
		{
			if (_grid.Rows.Count > 0)
			{
				var pt = _grid.PointToClient(point);
				var rect = _grid.ClientRectangle;
				// The 4-pixel border band is excluded, so clicking near the edge still selects and
				// resizes the control in the designer.
				rect.Inflate(-4, -4);
				if (rect.Contains(pt))
				{
					var info = _grid.HitTest(pt);
					// Only column headers and separators get live mouse input, so columns can be
					// resized and moved at design time.
					if (info == HitTestInfo.Column || info == HitTestInfo.ColumnSeparator)
					{
						return true;
					}
				}
				// Child controls of the grid get mouse input anywhere inside their bounds.
				foreach (Control control in _grid.Controls)
				{
					var r = control.Bounds;
					if (r.Contains(pt))
					{
						return true;
					}
				}
				// When the window style bit tested here is set, a strip one horizontal-scroll-bar
				// high below the client area also receives input.
				if ((SafeNativeMethods.GetWindowLong(_grid.Handle, -16) & 0x100000) != 0)
				{
					if (pt.Y >= _grid.ClientRectangle.Bottom)
					{
						if (pt.Y < _grid.ClientRectangle.Bottom + SystemInformation.HorizontalScrollBarHeight)
						{
							return true;
						}
					}
				}
			}
			else
			{
				// On the splash screen, only the feature links get mouse input, so they can show
				// the hand cursor and react to clicks.
				if (GetFeatureUnderCursor() != null)
				{
					return true;
				}
			}
			return base.GetHitTest(point);
		}

		/// <summary>
		/// Notifies the designer host that the current component that is being
		/// designed has been modified.
		/// </summary>
		public void NotifyComponentChanged()
		{
			var change = (IComponentChangeService)GetService(typeof(IComponentChangeService));
			if (change != null)
			{
				// A null member reports the whole grid as changed. The host marks the form as
				// modified and serializes the grid again.
				change.OnComponentChanged(_grid, null, null, null);
			}
		}

		private static void AdjustPosition(GridDesignerForm designer)
		{
			designer.StartPosition = FormStartPosition.Manual;
			// The primary screen is the fallback when the cursor is not on any screen's bounds.
			var area = Screen.PrimaryScreen.Bounds;
			foreach (var screen in Screen.AllScreens)
			{
				if (screen.Bounds.Contains(Cursor.Position))
				{
					area = screen.Bounds;
					break;
				}
			}
			// Centers the form on the chosen screen. On a 1920x1080 screen at the origin, an
			// 800x600 form goes to (560, 240).
			var pt = new Point(area.X + (area.Width - designer.Width) / 2, area.Y + (area.Height - designer.Height) / 2);
			designer.Location = pt;
		}
	}
}
