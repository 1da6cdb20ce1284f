using System.ComponentModel;

namespace Cysavan.Net.Ui
{
	public partial class Grid
	{
		/// <summary>
		/// Controls the Grid behavior in threadsafe environment
		/// </summary>
		[TypeConverter("Cysavan.Net.Design.ExpandableConverter,Cysavan.Net.Design,Version=2.9.5.10152,Culture=neutral,PublicKeyToken=4427dced42249680")]
		public sealed class GridThreadsafety
		{
			#region *** Private Fields ***
			private readonly Grid _grid;
			#endregion

			#region *** Constructors ***
			internal GridThreadsafety(Grid grid)
			{
				_grid = grid;
			}
			#endregion

			#region *** PublicProperties ***

			/// <summary>
			/// Specifies whether notifications from INotifyPropertyChanged interface coming from a non-GUI thread are processed asynchronously
			/// </summary>
			[Description("Specifies whether notifications from INotifyPropertyChanged interface coming from a non-GUI thread are processed asynchronously")]
			[DefaultValue(false)]
			public bool AsynchronousUpdates
			{
				get { return _grid._impl.asynchronousUpdates; }
				set { _grid._impl.asynchronousUpdates = value; }
			}

			#endregion

			internal void CopySettingsFrom(GridThreadsafety o)
			{
				if (o != null)
				{
					AsynchronousUpdates = o.AsynchronousUpdates;
				}
			}
		}
	}
}
