using System;

namespace MELDADEX.APP.Common
{
	/// <summary>
	/// Gives a class its number: the key of a settings record or of a cached lookup.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public sealed class NumberAttribute : Attribute
	{
		public NumberAttribute(int number)
		{
			this.Number = number;
		}

		public int Number { get; private set; }

		/// <summary>
		/// The number of a type, or 0 when it has none.
		/// </summary>
		public static int Of(Type type)
		{
			NumberAttribute a = (NumberAttribute)Attribute.GetCustomAttribute(type, typeof(NumberAttribute));
			return a == null ? 0 : a.Number;
		}
	}
}
