using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

namespace EnhancedEnum
{
	/// <summary>
	/// Enum-like class: every value is an instance of T made by T's static readonly fields, and the
	/// constructor registers it in the list of all values in declaration order. Values are compared
	/// by reference; lookups return the first value with the key (or value) asked, or null.
	/// </summary>
	public abstract class EnumBaseType<T, TKey, TValue> where T : EnumBaseType<T, TKey, TValue>
	{
		private static readonly List<T> m_Values = new List<T>();

		private static ReadOnlyCollection<T> m_ReadOnlyValues;

		public readonly TKey Key;

		public readonly TValue Value;

		protected EnumBaseType(TKey key, TValue value)
		{
			Key = key;
			Value = value;
			m_Values.Add((T)this);
		}

		/// <summary>
		/// Runs T's static field initializers, which make the values, before the list is read: a
		/// lookup may come before any field of T has been touched.
		/// </summary>
		private static void ensureValues()
		{
			RuntimeHelpers.RunClassConstructor(typeof(T).TypeHandle);
		}

		protected static ReadOnlyCollection<T> GetBaseValues()
		{
			ensureValues();
			if (m_ReadOnlyValues == null)
			{
				m_ReadOnlyValues = m_Values.AsReadOnly();
			}
			return m_ReadOnlyValues;
		}

		protected static T GetBaseByKey(TKey key)
		{
			ensureValues();
			EqualityComparer<TKey> comparer = EqualityComparer<TKey>.Default;
			for (int i = 0; i < m_Values.Count; i++)
			{
				if (comparer.Equals(m_Values[i].Key, key))
				{
					return m_Values[i];
				}
			}
			return null;
		}

		protected static T GetBaseByValue(TValue value)
		{
			ensureValues();
			EqualityComparer<TValue> comparer = EqualityComparer<TValue>.Default;
			for (int i = 0; i < m_Values.Count; i++)
			{
				if (comparer.Equals(m_Values[i].Value, value))
				{
					return m_Values[i];
				}
			}
			return null;
		}

		public override string ToString()
		{
			return Value == null ? string.Empty : Value.ToString();
		}
	}
}
