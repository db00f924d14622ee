using System;

namespace Siemens.Automation.Setup.SIALib.Tools
{
	/// <summary>
	/// T is expected to be an enum whose values convert to int. Larger underlying values can
	/// overflow in Convert.ToInt32.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("Attibutes = {Value}({IntValue})")]
	public class AttributesManager<T>
	{
		/// <summary>
		/// Current attributes value
		/// </summary>
		private int _attributes = 0;
		
		#region Constructors

		/// <summary>
		/// Creates new instance with default attributes set
		/// </summary>
		public AttributesManager()
		{
		}

		/// <summary>
		/// Creates new instance with specified attributes set
		/// </summary>
		/// <param name="value"></param>
		public AttributesManager(T value)
		{
			this._attributes = Convert.ToInt32(value);
		}

		/// <summary>
		/// Creates new instance with specified attributes set
		/// </summary>
		/// <param name="value"></param>
		public AttributesManager(int value)
		{
			this._attributes = value;
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Unsets attribute
		/// </summary>
		/// <param name="attribute"></param>
		public void Unset(T attribute)
		{
			this._attributes = this._attributes & ~Convert.ToInt32(attribute);
		}

		/// <summary>
		/// Gets a value indicating whether the specified attribute is set in context
		/// </summary>
		/// <param name="attribute"></param>
		/// <returns></returns>
		public bool IsSet(T attribute)
		{
			int flag = Convert.ToInt32(attribute);
			// With several bits in the attribute, the result is true only when all of them are
			// set. An attribute of 0 always gives true.
			return (_attributes & flag) == flag;
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets/sets attributes value as int
		/// </summary>
		public int IntValue
		{
			get { return _attributes; }
			set { _attributes = value; }
		}

		/// <summary>
		/// Gets/sets attributes value
		/// </summary>
		public T Value
		{
			// Unboxing an int as T works only when T is int, or an enum whose underlying type is
			// int. Any other type throws InvalidCastException.
			get { return (T)(object)_attributes; }
			set { _attributes = Convert.ToInt32(value); }
		}

		/// <summary>
		/// Set attribute in current context
		/// </summary>
		/// <param name="attribute"></param>
		public void Set(T attribute)
		{
			this._attributes = this._attributes | Convert.ToInt32(attribute);
		}

		#endregion

		/// <summary>
		/// Returns string that represent current attributes value
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return Value.ToString();
		}
	}
}
