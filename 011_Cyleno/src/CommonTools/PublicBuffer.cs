/*
 * Holds the items of the current drag-and-drop and copy-paste operations, plus a list of items
 * queued for deletion, all as untyped objects for callers to cast. It checks nothing itself:
 * setters replace values, and the list accepts duplicates and nulls. Clear empties the list and
 * resets all four item slots to null.
 */
using System.Collections.Generic;

namespace CommonTools
{
    public class PublicBuffer
    {
        private object dragItem;
        private object dropItem;
        private object copyItem;
        private object pasteItem;

        public object DragItem
        {
            get { return dragItem; }
            set { dragItem = value; }
        }

        public object DropItem
        {
            get { return dropItem; }
            set { dropItem = value; }
        }

        public object CopyItem
        {
            get { return copyItem; }
            set { copyItem = value; }
        }

        public object PasteItem
        {
            get { return pasteItem; }
            set { pasteItem = value; }
        }


        /// <summary>
        /// Returns the live list, not a copy, so changes made by a caller affect the buffer.
        /// </summary>
        public List<object> ItemsToDelete
        {
            get { return itemsToDelete; } 
        }
        private List<object> itemsToDelete = new List<object>();

        public PublicBuffer() { }

        public void AddItemsToDelete(object item)
        {
            itemsToDelete.Add(item);
        }
        
        public void AddItemsToDelete(object[] items)
        {
            foreach (object item in items)
                itemsToDelete.Add(item);
        }

        public void Clear()
        { 
            itemsToDelete.Clear();

            dragItem = null;
            dropItem = null;
            copyItem = null;
            pasteItem = null;
        }
    }
}
