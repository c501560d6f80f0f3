/*
 * Holds a pass/fail outcome with a reason. The shared True instance has an empty description, and
 * False builds a new failing result on each call. An implicit bool conversion lets a result be
 * tested directly in an if statement.
 */
namespace CommonTools
{
    public class CBoolResult
    {
        public static CBoolResult True = new CBoolResult(true);

        public static CBoolResult False(string description)
        {
            return new CBoolResult(false, description);
        }

        private bool _result;

        public bool Result { get { return _result; } }

        private string _description;

        public string Description { get { return _description; } }

        public CBoolResult(bool result)
        {
            _result = result;
            _description = string.Empty;
        }

        public CBoolResult(bool result, string description)
        {
            _result = result;
            _description = description;
        }

        /// <summary>
        /// This reads value.Result, so converting a null CBoolResult throws instead of giving
        /// false.
        /// </summary>
        public static implicit operator bool(CBoolResult value)
        {
            return value.Result;
        }
    }
}
