/*
 * Treats text as true only when it is "1" or "true" in any letter case.
 */
namespace Cyleno.Common
{
	public class StringHelper
	{
		public static bool TreatAsBool(string str)
		{
			return !string.IsNullOrEmpty(str) && (str == "1" || 0 == string.Compare(str, "true", true/*ignore case*/));
		}
	}
}
