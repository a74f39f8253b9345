using System;

namespace EnhancedEnum
{
	/// <summary>
	/// Enum-like class whose values carry an int key and a string description. The values are the
	/// static readonly fields of T.
	/// </summary>
	public abstract class EnumBaseType<T> : EnumBaseType<T, int, string> where T : EnumBaseType<T>
	{
		protected EnumBaseType(int key, string value) : base(key, value)
		{
		}
	}
}
