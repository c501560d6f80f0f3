/*
 * Column constraint types whose ToString gives the SQL text for a column definition: fixed
 * keywords for UNIQUE and PRIMARY KEY, and a CHECK clause built around a given expression.
 */
using System.Text;

namespace MonitorWebAccess.db
{
    public abstract class ConstraintBase
    {
        public abstract string ToString();
    }

    public class UniqueConstraint : ConstraintBase
    {
        public override string ToString()
        {
            return "UNIQUE";
        }
    }

    public class PrimaryKeyConstraint : ConstraintBase
    {
        public override string ToString()
        {
            return "PRIMARY KEY";
        }
    }

    public class CheckConstraint : ConstraintBase
    {
        /// <summary>
        /// Builds the text once at construction, for example "a &gt; 0" becomes "CHECK (a &gt; 0)";
        /// the expression is inserted as given.
        /// </summary>
        public CheckConstraint(string i_Expression)
        {
            StringBuilder l_ConstraintBuilder = new StringBuilder();
            l_ConstraintBuilder.Append("CHECK (");
            l_ConstraintBuilder.Append(i_Expression);
            l_ConstraintBuilder.Append(")");
            m_ConstraintText = l_ConstraintBuilder.ToString();
        }

        public override string ToString()
        {
            return m_ConstraintText;
        }

        protected string m_ConstraintText;
    }
}
