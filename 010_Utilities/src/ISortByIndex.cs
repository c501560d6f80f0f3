/*
 * Lets a sorter compare and swap elements by index between LowerBound and UpperBound.
 */
namespace Utilities
{
	public interface ISortByIndex
	{
		int CompareByIndex(int idx1, int idx2);
		void SwapByIndex(int idx1, int idx2);

		int LowerBound { get; }
		int UpperBound { get; }
	}

}
