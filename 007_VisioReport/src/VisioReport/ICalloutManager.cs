/*
 * Declares two hooks that an implementer runs before and after layout.
 */
namespace VisioReport
{
    interface ICalloutManager
    {
        void ActionBeforeLayout();

        void ActionAfterLayout();
    }
}
