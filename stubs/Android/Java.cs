// Stand-in for the Java.* part of Mono.Android (not served by any registry): Java.Lang.Object with
// the int boxing the carousel renderer uses, Runnable, and Java.Util.Locale, whose Default is the
// stand-in phone's language.
using System;

namespace Java.Lang
{
	public class Object
	{
		private readonly object _Value;

		public Object()
		{
		}

		private Object(object value)
		{
			_Value = value;
		}

		public static implicit operator Object(int value)
		{
			return new Object(value);
		}

		public static explicit operator int(Object value)
		{
			return (int)value._Value;
		}
	}

	public interface IRunnable
	{
		void Run();
	}

	public class Runnable : Object, IRunnable
	{
		private readonly Action _Handler;

		public Runnable(Action handler)
		{
			_Handler = handler;
		}

		public void Run()
		{
			_Handler();
		}
	}
}

namespace Java.Util
{
	public class Locale : Java.Lang.Object
	{
		public Locale(string language, string country)
		{
			Language = language;
			Country = country;
		}

		/// <summary>The stand-in phone is set to English (United States).</summary>
		public static Locale Default { get; } = new Locale("en", "US");

		public string Language { get; private set; }
		public string Country { get; private set; }

		public override string ToString()
		{
			return string.IsNullOrEmpty(Country) ? Language : Language + "_" + Country;
		}
	}
}
