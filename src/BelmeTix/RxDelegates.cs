using System;

namespace BelmeTix
{
	/// <summary>
	/// Value-changed callbacks of the Rx label controls; each receives the control's whole new value.
	/// </summary>
	public delegate void RxTextChangedHandler (string pText);
	public delegate void RxIntChangedHandler (int pValue);
	public delegate void RxDateChangedHandler (DateTime pDate);
	public delegate void RxTimeChangedHandler (TimeSpan pTime);
}
