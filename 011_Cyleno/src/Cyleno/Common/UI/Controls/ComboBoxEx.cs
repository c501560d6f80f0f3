/*
 * Adds cancelable SelectedIndexChanging and SelectedItemChanging events to a combo box. When the
 * base reports a change, the override restores the previous selection and raises the changing
 * event with the old and new values. It reapplies the new value only if no handler cancelled. A
 * flag suppresses the nested notifications caused by those internal assignments, and the last
 * accepted index becomes the old value for the next change.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Cyleno.Common.UI.Controls
{
	public class ComboBoxEx : ComboBox
	{
        public class IndexCancelEventArgs : CancelEventArgs
        {
            public readonly int OldIndex;
            public readonly int NewIndex;

            internal IndexCancelEventArgs(int oldIndex, int newIndex) : base(false)
            {
                OldIndex = oldIndex;
                NewIndex = newIndex;
            }
        }
        
        public class ItemCancelEventArgs : CancelEventArgs
        {
            public readonly object OldItem;
            public readonly object NewItem;

            internal ItemCancelEventArgs(object oldItem, object newItem)
                : base(false)
            {
                OldItem = oldItem;
                NewItem = newItem;
            }
        }

        /// <summary>
        /// Index of the last accepted selection, or -1 when there is none; it is reset to -1 once
        /// it no longer fits within Items.
        /// </summary>
        private int m_prevIndex    = -1;
        /// <summary>
        /// True while the overrides reassign the selection themselves, so that the re-entrant
        /// change notifications are ignored.
        /// </summary>
        private bool m_internalSwapValues = false;

        public ComboBoxEx() : base() 
        {
        }

        private object m_evtSelectedIndexChanging = new object();
        [Category("Behavior")]
        public event EventHandler<IndexCancelEventArgs> SelectedIndexChanging
        {
            add { Events.AddHandler(m_evtSelectedIndexChanging, value); }
            remove { Events.RemoveHandler(m_evtSelectedIndexChanging, value); }
        }

        protected virtual void OnSelectedIndexChanging(IndexCancelEventArgs args)
        {
            EventHandler<IndexCancelEventArgs> eh
                = (EventHandler<IndexCancelEventArgs>)Events[m_evtSelectedIndexChanging];

            if (eh != null)
                eh(this, args);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (!m_internalSwapValues)
            {
                if (m_prevIndex >= Items.Count)
                    m_prevIndex = -1;
                IndexCancelEventArgs icea = new IndexCancelEventArgs(m_prevIndex, SelectedIndex);
                m_internalSwapValues = true;
                // The old selection is restored before the event is raised, so handlers see it
                // still displayed, and a cancelled change simply stays reverted. Example: a move
                // from 2 to 5 sets 2 back, and 5 is selected again only if the event is not
                // cancelled.
                SelectedIndex = m_prevIndex;
                OnSelectedIndexChanging(icea);
                if (!icea.Cancel)
                    SelectedIndex = icea.NewIndex;
                
                m_internalSwapValues = false;
                if (!icea.Cancel)
                {
                    base.OnSelectedIndexChanged(e);
                    // Only accepted changes update the remembered index; cancelled changes also
                    // skip the base event.
                    m_prevIndex = SelectedIndex;
                }
            }
        }

        private object m_evtSelectedItemChanging = new object();
        [Category("Behavior")]
        public event EventHandler SelectedItemChanging
        {
            add { Events.AddHandler(m_evtSelectedItemChanging, value); }
            remove { Events.RemoveHandler(m_evtSelectedItemChanging, value); }
        }

        protected virtual void OnSelectedItemChanging(ItemCancelEventArgs args)
        {
            // Handlers are registered as a plain EventHandler, so they receive the
            // ItemCancelEventArgs typed as EventArgs and must cast it to set Cancel.
            EventHandler eh
                = (EventHandler)Events[m_evtSelectedItemChanging];

            if (eh != null)
                eh(this, args);
        }

        protected override void OnSelectedItemChanged(EventArgs e)
        {
            if (!m_internalSwapValues)
            {
                if (m_prevIndex >= Items.Count)
                    m_prevIndex = -1;
                // When there is no previous index, the old item is null.
                object prev = m_prevIndex == -1 ? null : Items[m_prevIndex];
                ItemCancelEventArgs icea = new ItemCancelEventArgs(prev, SelectedItem);
                m_internalSwapValues = true;
                SelectedItem = prev;
                OnSelectedItemChanging(icea);
                if (!icea.Cancel)
                    SelectedItem = icea.NewItem;

                m_internalSwapValues = false;
                if (!icea.Cancel)
                {
                    base.OnSelectedItemChanged(e);
                    m_prevIndex = SelectedIndex;
                }
            }
        }
    }
}
