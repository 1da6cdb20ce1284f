/*
 * Stores a Color as one packed ARGB uint and remembers known colors in a shared static map, so the
 * Color property can return the named color.
 */
namespace Cysavan.Net.Internal {
	using System.Drawing;
	using System.Collections.Generic;

	internal struct CompressedColor {
		private static readonly Dictionary<long, Color> knownColors = new Dictionary<long, Color>();

		readonly private uint color;
		public CompressedColor(Color color) {
			// A, R, G and B fill bits 31-24, 23-16, 15-8 and 7-0. FromArgb(255, 255, 0, 0) shares
			// Color.Red's key 0xFFFF0000, so it reads back as Red once Red is stored; the first
			// known color stored for a key wins.
			this.color = (uint)((color.A << 24) | (color.R << 16) | (color.G << 8) | color.B);
			if (color.IsKnownColor) {
				if (knownColors.ContainsKey(this.color) == false) {
					knownColors.Add(this.color, color);
				}
			}
		}

		public Color Color {
			get {
				Color uncompressedColor;
				if (knownColors.TryGetValue(this.color, out uncompressedColor)) {
					return uncompressedColor;
				}
				return System.Drawing.Color.FromArgb((int)((this.color >> 24) & 0xFF), (int)((this.color >> 16) & 0xFF), (int)((this.color >> 8) & 0xFF), (int)(this.color & 0xFF));
			}
		}
	}
}
