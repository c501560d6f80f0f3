using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CommonTools
{
    /// <summary>
    /// Log memory class. This class implements a tree of log records.
    /// This log memory can has some smart-specific features (like Level, etc.)
    /// </summary>
    public class LogMemory
    {
        /// <summary>
        /// One log record. Node in tree.
        /// </summary>
        protected class LogRecord
        {
            private String str_Text; // message text
            private List<LogRecord> aco_Children; // children records
            private LogRecord co_Parent; // link to parent
            private Int32 i_Level;

            public LogRecord(LogRecord parent, String text, Int32 level)
            {
                co_Parent = parent;
                i_Level = level;
                str_Text = text;
                aco_Children = new List<LogRecord>();
            }

            public Int32 Level { get { return i_Level; } }

            public void ClearChildren()
            {
                aco_Children.Clear();
            }

            /// <summary>
            /// Throws when there are no children yet.
            /// </summary>
            public LogRecord LastChild { get { return aco_Children[aco_Children.Count - 1]; } }

            public bool HasParent { get { return (co_Parent != null); } }

            public LogRecord Parent { get { return co_Parent; } }

            /// <summary>
            /// This method makes whole chain dump from this
            /// log record and all of his children.
            /// He is calling ToString() method whole chain depth-first.
            /// </summary>
            public override string ToString()
            {
                // Indents by depth, one space per level; the root has empty text and prints as a
                // blank first line.
                StringBuilder sb = new StringBuilder(new String(' ', i_Level) + str_Text + '\n');

                // depth-first
                Action<LogRecord> AddChild =
                    (rec) => { sb.Append(rec.ToString()); };
                aco_Children.ForEach(AddChild);

                return sb.ToString();
            }

            public void AddLog(string str)
            {
                aco_Children.Add(new LogRecord(this, str, i_Level + 1));
            }
        }

        /// <summary>
        /// The root is never removed and every record added lands below whichever node is current.
        /// </summary>
        LogRecord co_Top; // top of the tree
        LogRecord co_Current; // current position

        public LogMemory()
        {
            co_Top = new LogRecord(null, "", 0);
            co_Current = co_Top;
        }

        /// <summary>
        /// Add log
        /// </summary>
        public void AddLog(String message)
        {
            // Passed as an argument, not as the format, so braces in the message are not read as
            // placeholders.
            AddLog("{0}", message);
        }

        /// <summary>
        /// Add formatted log
        /// </summary>
        public void AddLog(string format, params object[] args)
        {
            co_Current.AddLog(String.Format(format, args));
        }

        /// <summary>
        /// Some new log list level was born. Cool! =)
        /// </summary>
        public void NewLevel()
        {
            // Must follow at least one AddLog at this level, because the last record added becomes
            // the parent of what comes next; otherwise LastChild throws.
            co_Current = co_Current.LastChild; // if level arrives the we are refer to last log record to put new children
        }

        /// <summary>
        /// Level was compleated successfuly. Accept this level,
        /// go to the parent (up the level, levels is multiplied)
        /// </summary>
        public void SaveLevel()
        {
            // At the root this does nothing, so unmatched calls cannot climb past the top.
            if (co_Current.HasParent)
                co_Current = co_Current.Parent;
        }

        /// <summary>
        /// Level was failed. Reject all records that were added in this level
        /// and go to the parent.
        /// </summary>
        public void ReleaseLevel()
        {
            if (co_Current.HasParent)
            {
                // Only the children are dropped: the record that opened the level stays in its
                // parent's list with its text.
                co_Current.ClearChildren();
                co_Current = co_Current.Parent;
            }
        }

        /// <summary>
        /// Dump whole chain.
        /// </summary>
        public override string ToString()
        {
            return co_Top.ToString();
        }
    }

    public interface ISummarazible
    {
        string GetSummary();
    }
}
