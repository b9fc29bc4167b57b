/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
using Xamarin.Forms;

namespace MeldaRa
{
	public class ScreenHeaders
	{
		public ScreenHeaders()
		{
		}
	}
}
