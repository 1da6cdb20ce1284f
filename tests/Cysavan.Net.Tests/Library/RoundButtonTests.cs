/*
 * Checks that a RoundButton on a shown form raises MouseClick and Click once each for a single
 * left-button press and release.
 */
namespace Cysavan.Net.Tests.Library
{
	using System;
	using System.Windows.Forms;
	using Cysavan.Net.Ui;
	using Xunit;

	public class RoundButtonTests
	{
		private class ClickedButton : RoundButton
		{
			public void Send(int message, int x, int y, int keys)
			{
				// lParam packs the client point as y in the high 16 bits and x in the low 16, as
				// Windows mouse messages do; wParam carries the key state.
				var m = Message.Create(Handle, message, (IntPtr)keys, (IntPtr)((y << 16) | x));
				WndProc(ref m);
			}
		}

		[Fact]
		public void OneMouseClickRaisesMouseClickAndClickOnce()
		{
			using (var form = new Form())
			{
				var button = new ClickedButton();
				form.Controls.Add(button);
				form.Show();
				int mouseClicks = 0, clicks = 0;
				button.MouseClick += (sender, e) => mouseClicks++;
				button.Click += (sender, e) => clicks++;

				// 0x201 and 0x202 are the Windows left-button down and up messages; the 1 marks
				// the left button as held during the press.
				button.Send(0x201, 10, 10, 1);
				button.Send(0x202, 10, 10, 0);

				Assert.Equal(new[] { 1, 1 }, new[] { mouseClicks, clicks });
			}
		}
	}
}
