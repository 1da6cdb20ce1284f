using System.Windows.Forms;
using Cysavan.Net.Demo.Examples;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Demo.Internal
{
	/// <summary>
	/// Represents the main form.
	/// </summary>
	public partial class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MainForm"/> class.
		/// </summary>
		public MainForm()
		{
			InitializeComponent();
			// The list needs the holder to show the chosen sample.
			examplesList.Holder = this.exampleHolder;
			// A description fills the holder until a sample is picked.
			exampleHolder.SetControl(new DefaultDescription());
		}
	}
}
