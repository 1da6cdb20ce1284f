using System;
using System.ComponentModel;
using System.Drawing;

using Cysavan.Net.Design;
using Cysavan.Net.Ui;

namespace Cysavan.Net.Internal
{
	/// <summary>
	/// Appearance that takes its values from a base appearance until its own setters are called.
	/// </summary>
	[TypeConverter(typeof(AppearanceTypeConverter))]
	internal sealed class ProxyAppearance : Appearance
	{
		#region State
		/// <summary>
		/// One bit per property whose setter has been called. Each bit marks a local override of
		/// the base appearance.
		/// </summary>
		[Flags]
		enum State : byte
		{
			ForeColor		= 0x01,
			BackColor		= 0x02,
			GradientEnabled	= 0x04,
			GradientDirection=0x08,
			GradientEndBackColor = 0x10,
			
			All				= ForeColor | BackColor | GradientEnabled
							| GradientDirection | GradientEndBackColor,
		}
		#endregion
		#region CallBack
		public delegate void CallBack();
		#endregion
		
		#region Fields
		private readonly CallBack _callBack;
		private Appearance _baseAppearance;
		private State _flag;
		#endregion
		#region Internal Constructors
		internal ProxyAppearance(Appearance baseAppearance, CallBack callBack)
			: this(baseAppearance, callBack, 0)
		{}
		
		/// <summary>
		/// The flag byte restores a state saved earlier with GetFlag. Values are copied from the
		/// base so that the local fields start out equal to it.
		/// </summary>
		internal ProxyAppearance(Appearance baseAppearance, CallBack callBack, byte flag)
		{
			if(baseAppearance == null)
				throw new ArgumentNullException("baseAppearance");
			_baseAppearance = baseAppearance;
			_callBack = callBack;
			
			base.BackColor = baseAppearance.BackColor;
			base.ForeColor = baseAppearance.ForeColor;
			base.GradientEnabled = baseAppearance.GradientEnabled;
			base.GradientEndBackColor = baseAppearance.GradientEndBackColor;
			base.GradientDirection = baseAppearance.GradientDirection;
			
			_flag = (State)Enum.ToObject(typeof(State), flag);
		}
		#endregion
		
		#region ForeColor
		/// <summary>
		/// Gets the foreground <see cref="Color"/>.
		/// </summary>
		/// <value>The <b>Color</b> used for drawing the appearance's foreground.</value>
		public override Color ForeColor 
		{
			get
			{
				// Only a property whose setter was called reads its local value. Other
				// properties are read live from the base appearance.
				return (_flag & State.ForeColor) != 0 
					? base.ForeColor : _baseAppearance.ForeColor;
			}
			set
			{
				// Update is called before the bit is set, so the first setter refreshes the local
				// copies from the base. The callback fires only when the value actually changes.
				Update();
				_flag |= State.ForeColor;
				if(base.ForeColor != value)
				{
					base.ForeColor = value;
					if(_callBack != null)
						_callBack();	
				}
			}
		}
		#endregion
		#region BackColor
		/// <summary>
		/// Gets the background <see cref="Color"/>.
		/// </summary>
		/// <value>The <b>Color</b> used for drawing the appearance's background.</value>
		
		public override Color BackColor 
		{
			get
			{
				return (_flag & State.BackColor) != 0 
					? base.BackColor : _baseAppearance.BackColor;
			}
			set
			{
				Update();
				_flag |= State.BackColor;
				if(base.BackColor != value)
				{
					base.BackColor = value;
					if(_callBack != null)
						_callBack();
				}
			}
		}
		#endregion
		#region GradientEnabled
		/// <summary>
		/// Gets and sets the background gradient. 
		/// </summary>
		/// <value>True if the background have to be gradient.</value>
		
		public override bool GradientEnabled 
		{
			get
			{
				return (_flag & State.GradientEnabled) != 0
					? base.GradientEnabled : _baseAppearance.GradientEnabled;
			}
			set
			{
				Update();
				_flag |= State.GradientEnabled;
				if(base.GradientEnabled != value)
				{
					base.GradientEnabled = value;
					if(_callBack != null)
						_callBack();
				}
			}
		}
		#endregion
		#region GradientDirection
		/// <summary>
		/// Gets and sets gradient direction. 
		/// </summary>
		/// <value>if gradient is enabled then gradient direction</value>
		
		public override GradientDirection GradientDirection 
		{
			get
			{
				return (_flag & State.GradientDirection) != 0
					? base.GradientDirection : _baseAppearance.GradientDirection;
			}
			set
			{
				Update();
				_flag |= State.GradientDirection;
				if(base.GradientDirection != value)
				{
					base.GradientDirection = value;
					if(_callBack != null)
						_callBack();
				}
			}
		}
		#endregion
		#region GradientEndBackColor
		/// <summary>
		/// Gets the gradient end <see cref="Color"/>.
		/// </summary>
		/// <value>The <b>Color</b> used for drawing the appearance's gradient end.</value>
		
		public override Color GradientEndBackColor 
		{
			get
			{
				return (_flag & State.GradientEndBackColor) != 0
					? base.GradientEndBackColor : _baseAppearance.GradientEndBackColor;
			}
			set
			{
				Update();
				_flag |= State.GradientEndBackColor;
				if(base.GradientEndBackColor != value)
				{
					base.GradientEndBackColor = value;
					if(_callBack != null)
						_callBack();
				}
			}
		}
		#endregion

		#region SetterCalled
		/// <summary>
		/// Gets a value indicating whether this instance a some setter called.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance [setter called]; otherwise, <c>false</c>.
		/// </value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal bool SetterCalled
		{
			get
			{
				return _flag != 0;
			}
		}
		#endregion
		#region BaseAppearance
		/// <summary>
		/// Gets and sets base wrapped appearance.
		/// </summary>
		/// <exception cref="ArgumentNullException">if the new value is null</exception>
		/// <remarks>
		/// All setters that was not called will return a value from the BaseAppearance property
		/// </remarks>
		/// <value>The base appearance of this class.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal Appearance BaseAppearance
		{
			get
			{
				return _baseAppearance;
			}
			set
			{
				// Properties whose setters were not called keep their current local values until
				// Update runs.
				if(value == null) throw new ArgumentNullException("value");
				_baseAppearance = value;
			}
		}
		#endregion
		#region Subscriber
		/// <summary>
		/// Gets and sets the <c>CallBack</c> subscriber to call when an value was changed.
		/// </summary>
		/// <value>The subscriber.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal CallBack Subscriber
		{
			get
			{
				return _callBack;
			}
		}
		#endregion

		#region Update
		/// <summary>
		/// Updates the state from the base appearance if no setter was called.
		/// </summary>
		public void Update()
		{
			// This refreshes the local copies only while nothing has been overridden, so explicit
			// settings are never lost.
			if(_flag == 0)
			{
				base.ForeColor = _baseAppearance.ForeColor;
				base.BackColor = _baseAppearance.BackColor;
				base.GradientEnabled = _baseAppearance.GradientEnabled;
				base.GradientDirection = _baseAppearance.GradientDirection;
				base.GradientEndBackColor = _baseAppearance.GradientEndBackColor;
			}
		}
		/// <summary>
		/// Updates the state from sender appearance.
		/// </summary>
		/// <param name="appearance">The appearance from updates</param>
		public void Update(Appearance appearance)
		{
			// A null argument reverts to the base and clears all flags. Another proxy passes on
			// only its flagged values and its flags. Any other appearance is taken whole and marks
			// every property as set. The callback fires in every case.
			ProxyAppearance appa = appearance as ProxyAppearance;
			if(appearance == null)
			{
				base.ForeColor = _baseAppearance.ForeColor;
				base.BackColor = _baseAppearance.BackColor;
				base.GradientEnabled = _baseAppearance.GradientEnabled;
				base.GradientDirection = _baseAppearance.GradientDirection;
				base.GradientEndBackColor = _baseAppearance.GradientEndBackColor;
				_flag = 0;
			} else if (appa != null)
			{
				_flag = appa._flag;
				
				if((_flag & State.ForeColor) == State.ForeColor)
				{
					base.ForeColor = appearance.ForeColor;
				}
				
				if((_flag & State.BackColor) == State.BackColor)
				{
					base.BackColor = appearance.BackColor;
				}
				
				if((_flag & State.GradientEnabled) == State.GradientEnabled)
				{
					base.GradientEnabled = appearance.GradientEnabled;
				}
				
				if((_flag & State.GradientDirection) == State.GradientDirection)
				{
					base.GradientDirection = appearance.GradientDirection;
				}
				
				if((_flag & State.GradientEndBackColor) == State.GradientEndBackColor)
				{
					base.GradientEndBackColor = appearance.GradientEndBackColor;
				}
			}
			else
			{
				base.ForeColor = appearance.ForeColor;
				base.BackColor = appearance.BackColor;
				base.GradientEnabled = appearance.GradientEnabled;
				base.GradientDirection = appearance.GradientDirection;
				base.GradientEndBackColor = appearance.GradientEndBackColor;
				_flag = State.All;
			}
			
			if(_callBack != null)
				_callBack();
		}
		#endregion

		#region Reset
		/// <summary>
		/// Resets the state of this instance.
		/// </summary>
		public void Reset()
		{
			// Only the flags are cleared. The local values stay, but the getters read the base
			// again until a setter is called.
			_flag = 0;
		}
		#endregion
		
		#region Internal Methods
		/// <summary>
		/// Get the flag that tells which setters were called
		/// </summary>
		internal byte GetFlag()
		{
			return (byte)_flag;
		}
		#endregion
		#region ShouldSerialize
		/// <summary>
		/// A value is serialized only when its setter was called and it differs from the base, so
		/// values inherited from the base are not written by the designer.
		/// </summary>
		internal bool ShouldSerializeForeColor()
		{
			return (_flag & State.ForeColor) == State.ForeColor && !_baseAppearance.ForeColor.Equals(this.ForeColor);
		}
		
		internal bool ShouldSerializeBackColor()
		{
			return (_flag & State.BackColor) == State.BackColor &&!_baseAppearance.BackColor.Equals(this.BackColor);
		}
		
		internal bool ShouldSerializeGradientEnabled()
		{
			return (_flag & State.GradientEnabled) == State.GradientEnabled && !_baseAppearance.GradientEnabled.Equals(this.GradientEnabled);
		}
		
		internal bool ShouldSerializeGradientDirection()
		{
			return (_flag & State.GradientDirection) == State.GradientDirection && !_baseAppearance.GradientDirection.Equals(this.GradientDirection);
		}
		
		internal bool ShouldSerializeGradientEndBackColor()
		{
			return (_flag & State.GradientEndBackColor) == State.GradientEndBackColor && !_baseAppearance.GradientEndBackColor.Equals(this.GradientEndBackColor);
		}
		#endregion
	}
}
