using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Internal
{
	/// <summary>
	/// Represents a property appearance class.
	/// </summary>
	internal class PropertyAppearance
	{
		/// <summary>
		/// Instance of property back colors.
		/// </summary>
		private readonly PropertyContainer<CompressedColor> backColors = new PropertyContainer<CompressedColor>();

		/// <summary>
		/// Instance of property fore colors.
		/// </summary>
		private readonly PropertyContainer<CompressedColor> foreColors = new PropertyContainer<CompressedColor>();

		/// <summary>
		/// Instance of property gradient enabled.
		/// </summary>
		private readonly PropertyContainer<bool> gradientsEnabled = new PropertyContainer<bool>();
		
		/// <summary>
		/// Instance of property gradient directions.
		/// </summary>
		private readonly PropertyContainer<GradientDirection> gradientDirections = new PropertyContainer<GradientDirection>();
		
		/// <summary>
		/// Instance of property gradient ending back colors.
		/// </summary>
		private readonly PropertyContainer<CompressedColor> gradientEndBackColors = new PropertyContainer<CompressedColor>();
		
		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyAppearance"/> class.
		/// </summary>
		public PropertyAppearance()
		{
		}

		/// <summary>
		/// Determines whether the specified id is set.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <returns>
		/// 	<c>true</c> if the specified id is set; otherwise, <c>false</c>.
		/// </returns>
		public bool IsSet(long id)
		{
			// True if any one of the five properties has a value stored for this id.
			return this.foreColors.ContainsKey(id) || 
				this.backColors.ContainsKey(id) ||
				this.gradientsEnabled.ContainsKey(id) ||
				this.gradientDirections.ContainsKey(id) ||
				this.gradientEndBackColors.ContainsKey(id);
		}

		/// <summary>
		/// Gets the color of the fore color.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="color">The color.</param>
		/// <returns><c>true</c> if a color is setted to the specified id, otherwice, <c>false</c>.</returns>
		public bool GetForeColor(long id, out Color color)
		{
			CompressedColor compressedColor;

			if (this.foreColors.GetValue(id, out compressedColor))
			{
				color = compressedColor.Color;
				return true;
			}

			color = Color.Empty;
			return false;
		}

		/// <summary>
		/// Sets the color of the fore color.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <param name="parent">The parent.</param>
		/// <param name="id">The id.</param>
		/// <param name="color">The color.</param>
		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification="Internal work only."), 
		SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId="0", Justification="Internal work only."),
		SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId="1", Justification="Internal work only.")]
		public void SetForeColor(object owner, ParentNotifierDelegate parent, long id, Color color)
		{
			Color oldColor;
			// The old value is read first so the parent is notified only on an actual change. An
			// unset id reads as Color.Empty.
			this.GetForeColor(id, out oldColor);

			Color empty = Color.Empty;

			// Setting Color.Empty clears the stored entry, so IsSet can become false again.
			if (empty.Equals(color))
			{
				this.foreColors.ResetValue(id);
			}
			else
			{
				this.foreColors.SetValue(id, new CompressedColor(color));
			}

			// Example: an unset id set to Color.Empty stores nothing and does not notify; set to
			// Red, it stores Red and notifies once.
			if (!oldColor.Equals(color) && parent != null)
			{
				parent();
			}
		}

		/// <summary>
		/// Gets the color of the back.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="color">The color.</param>
		/// <returns><c>true</c> if a color is setted to the specified id, otherwice, <c>false</c>.</returns>
		public bool GetBackColor(long id, out Color color)
		{
			CompressedColor compressedColor;

			if (this.backColors.GetValue(id, out compressedColor))
			{
				color = compressedColor.Color;
				return true;
			}

			color = Color.Empty;
			return false;
		}

		/// <summary>
		/// Sets the color of the back.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <param name="parent">The parent.</param>
		/// <param name="id">The id.</param>
		/// <param name="color">The color.</param>
		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification="Internal work only."), 
		SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId="0", Justification="Internal work only."),
		SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId="1", Justification="Internal work only.")]
		public void SetBackColor(object owner, ParentNotifierDelegate parent, long id, Color color)
		{
			Color oldColor;
			// Same pattern as SetForeColor: an unset id reads as Color.Empty.
			this.GetBackColor(id, out oldColor);

			Color empty = Color.Empty;

			// Color.Empty clears the entry instead of storing it.
			if (empty.Equals(color))
			{
				this.backColors.ResetValue(id);
			}
			else
			{
				this.backColors.SetValue(id, new CompressedColor(color));
			}

			if (!oldColor.Equals(color) && parent != null)
			{
				parent();
			}
		}

		/// <summary>
		/// Gets a value indicating whether [gradient enabled].
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="gradientEnabled">if set to <c>true</c> [gradient enabled].</param>
		/// <returns><c>true</c> if a value is setted to the specified id, otherwice, <c>false</c>.</returns>
		public bool GetGradientEnabled(long id, out bool gradientEnabled)
		{
			if (this.gradientsEnabled.GetValue(id, out gradientEnabled))
			{
				return true;
			}

			// An unset id reads as false, the same as an explicit false.
			gradientEnabled = false;
			return false;
		}

		/// <summary>
		/// Sets the gradient enabled.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <param name="parent">The parent.</param>
		/// <param name="id">The id.</param>
		/// <param name="gradientEnabled">if set to <c>true</c> [gradient enabled].</param>
		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification="Internal work only."), 
		SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId="0", Justification="Internal work only."),
		SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId="1", Justification="Internal work only.")]
		public void SetGradientEnabled(object owner, ParentNotifierDelegate parent, long id, bool gradientEnabled)
		{
			bool oldValue;
			this.GetGradientEnabled(id, out oldValue);

			// Unlike the colours, false is stored, not cleared, so the id counts as set
			// afterwards.
			this.gradientsEnabled.SetValue(id, gradientEnabled);

			// Going from unset to false does not notify, because the old value already read as
			// false.
			if (oldValue != gradientEnabled && parent != null)
			{
				parent();
			}
		}

		/// <summary>
		/// Gets the gradient direction.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="direction">The direction.</param>
		/// <returns><c>true</c> if a direction is setted to the specified id, otherwice, <c>false</c>.</returns>
		public bool GetGradientDirection(long id, out GradientDirection direction)
		{
			if (this.gradientDirections.GetValue(id, out direction))
			{
				return true;
			}

			// An unset id reads as Vertical, so setting Vertical on an unset id does not notify.
			direction = GradientDirection.Vertical;
			return false;
		}

		/// <summary>
		/// Sets the gradient direction.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <param name="parent">The parent.</param>
		/// <param name="id">The id.</param>
		/// <param name="direction">The direction.</param>
		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification="Internal work only."), 
		SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId="0", Justification="Internal work only."),
		SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId="1", Justification="Internal work only.")]
		public void SetGradientDirection(object owner, ParentNotifierDelegate parent, long id, GradientDirection direction)
		{
			GradientDirection oldValue;
			this.GetGradientDirection(id, out oldValue);

			// Every direction is stored; there is no value that clears the entry.
			this.gradientDirections.SetValue(id, direction);
			
			if (!Object.Equals(oldValue, direction) && parent != null)
			{
				parent();
			}
		}

		/// <summary>
		/// Gets the color of the gradient end back.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="color">The color.</param>
		/// <returns><c>true</c> if a color is setted to the specified id, otherwice, <c>false</c>.</returns>
		public bool GetGradientEndBackColor(long id, out Color color)
		{
			CompressedColor compressedColor;

			if (this.gradientEndBackColors.GetValue(id, out compressedColor))
			{
				color = compressedColor.Color;
				return true;
			}

			color = Color.Empty;
			return false;
		}

		/// <summary>
		/// Sets the color of the gradient end back.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <param name="parent">The parent.</param>
		/// <param name="id">The id.</param>
		/// <param name="color">The color.</param>
		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification="Internal work only."), 
		SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId="0", Justification="Internal work only."),
		SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId="1", Justification="Internal work only.")]
		public void SetGradientEndBackColor(object owner, ParentNotifierDelegate parent, long id, Color color)
		{
			Color oldColor;
			// An unset id reads as Color.Empty.
			this.GetGradientEndBackColor(id, out oldColor);

			Color empty = Color.Empty;

			// Color.Empty clears the stored end colour.
			if (empty.Equals(color))
			{
				this.gradientEndBackColors.ResetValue(id);
			}
			else
			{
				this.gradientEndBackColors.SetValue(id, new CompressedColor(color));
			}

			if (!oldColor.Equals(color) && parent != null)
			{
				parent();
			}
		}
	}
}
