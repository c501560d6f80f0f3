/*
 * Pairs a name with a value of any type and renders the pair as Name="value". The constructor is
 * private, so instances can only be created from inside the class. The class also exposes static
 * debug helpers with the same shape as System.Diagnostics.Debug. These are methods marked
 * Conditional("DEBUG"), whose calls are compiled only into DEBUG builds, plus properties that read
 * and write the shared Debug settings directly. Because these are static members of a generic
 * class, callers must name a type argument, for example NamedItem<int>.Print.
 */
using System.Diagnostics;

namespace Utilities
{
	public sealed class NamedItem<ItemType>
	{
		private string sItemName;
		private ItemType theItem;

		/// <summary>
		/// Declared without an access modifier, so this constructor is private.
		/// </summary>
		NamedItem(string Name, ItemType Value)
		{
			sItemName = Name;
			theItem = Value;
		}
		public string Name { get { return sItemName; } }
		public ItemType Value { get { return theItem; } }

		#region ToString

		/// <summary>
		/// Example: Name "size" with Value 5 gives size="5". A null reference-type Value makes
		/// theItem.ToString() throw NullReferenceException.
		/// </summary>
		public override string ToString()
		{
			return sItemName + "=\"" + theItem.ToString() + "\"";
		}

		#endregion

		#region Debug extension methods

		#region Methods

		/// <summary>
		/// With Conditional("DEBUG"), the compiler removes each call, including evaluation of its
		/// arguments, from any caller built without DEBUG. The language requires such methods to
		/// return void.
		/// </summary>
		[Conditional("DEBUG")]
		public static void Assert(bool condition)
		{
		}
		[Conditional("DEBUG")]
		public static void Assert(bool condition, string message)
		{
		}
		[Conditional("DEBUG")]
		public static void Assert(bool condition, string message, string detailMessage)
		{
		}
		[Conditional("DEBUG")]
		public static void Close()
		{
		}
		[Conditional("DEBUG")]
		public static void Fail(string message)
		{
		}
		[Conditional("DEBUG")]
		public static void Fail(string message, string detailMessage)
		{
		}
		[Conditional("DEBUG")]
		public static void Flush()
		{
		}
		[Conditional("DEBUG")]
		public static void Indent()
		{
		}
		[Conditional("DEBUG")]
		public static void Print(string message)
		{
		}
		[Conditional("DEBUG")]
		public static void Print(string format, params object[] args)
		{
		}
		[Conditional("DEBUG")]
		public static void Unindent()
		{
		}
		[Conditional("DEBUG")]
		public static void Write(object value)
		{
		}
		[Conditional("DEBUG")]
		public static void Write(string message)
		{
		}
		[Conditional("DEBUG")]
		public static void Write(object value, string category)
		{
		}
		[Conditional("DEBUG")]
		public static void Write(string message, string category)
		{
		}
		[Conditional("DEBUG")]
		public static void WriteIf(bool condition, object value)
		{
		}
		[Conditional("DEBUG")]
		public static void WriteIf(bool condition, string message)
		{
		}
		[Conditional("DEBUG")]
		public static void WriteIf(bool condition, object value, string category)
		{
		}
		[Conditional("DEBUG")]
		public static void WriteIf(bool condition, string message, string category)
		{
		}
		[Conditional("DEBUG")]
		public static void WriteLine(object value)
		{
		}
		[Conditional("DEBUG")]
		public static void WriteLine(string message)
		{
		}
		[Conditional("DEBUG")]
		public static void WriteLine(object value, string category)
		{
		}
		[Conditional("DEBUG")]
		public static void WriteLine(string message, string category)
		{
		}
		[Conditional("DEBUG")]
		public static void WriteLineIf(bool condition, object value)
		{
		}
		[Conditional("DEBUG")]
		public static void WriteLineIf(bool condition, string message)
		{
		}
		[Conditional("DEBUG")]
		public static void WriteLineIf(bool condition, object value, string category)
		{
		}
		[Conditional("DEBUG")]
		public static void WriteLineIf(bool condition, string message, string category)
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// These properties are not conditional, so they act in every build and change the
		/// process-wide Debug settings.
		/// </summary>
		public static bool AutoFlush
		{
			set { Debug.AutoFlush = value; }
			get { return Debug.AutoFlush; }
		}
		public static int IndentLevel
		{
			set { Debug.IndentLevel = value; }
			get { return Debug.IndentLevel; }
		}
		public static int IndentSize
		{
			set { Debug.IndentSize = value; }
			get { return Debug.IndentSize; }
		}

		/// <summary>
		/// Returns Debug's own live collection, so listeners added here receive all Debug output.
		/// </summary>
		public static TraceListenerCollection Listeners { get { return Debug.Listeners; } }

		#endregion

		#endregion
	}
}
