/*
 * Integer percentage of current over total, truncated toward zero; returns 0 when total is zero or
 * negative. 1 of 3 gives 33.
 */
namespace CommonTools
{
    public class MathEx
    {
        public static int Percent(long current, long total)
        {
            if (total <= 0)
                return 0;

            double percent = ((double)current * 100) / total;

            return (int)percent;
        }
    }
}
