/*
 * Wraps one PartitionSerializationItem and its direct Groups in FriendlyNamedItem views, which
 * read Name and FriendlyName straight from the wrapped item.
 */
using System;
using BusinessViewAccessor.BusinessViewAPI;

namespace Cyleno.BusinessView {
    /// <summary>
    /// A category from the service with its groups, given to COM clients as ICategoryInfo.
    /// </summary>
    class CategoryInfo : ICategoryInfo
    {
        private IFriendlyNamedItem m_Category;

        private IFriendlyNamedItem[] m_Groups;

        public CategoryInfo(PartitionSerializationItem i_Item)
        {
            m_Category = new FriendlyNamedItem(i_Item);
            // A null Groups becomes an empty array, so the Groups property never returns null.
            // Only the first level of groups is wrapped; deeper Groups are not read.
            m_Groups = Array.ConvertAll<PartitionSerializationItem, IFriendlyNamedItem>(
                i_Item.Groups ?? new PartitionSerializationItem[0], g => new FriendlyNamedItem(g));
        }

        public IFriendlyNamedItem Category
        {
            get { return m_Category; }
        }

        public IFriendlyNamedItem[] Groups
        {
            get { return m_Groups; }
        }
    }

    class FriendlyNamedItem : IFriendlyNamedItem
    {
        private PartitionSerializationItem m_Item;

        public FriendlyNamedItem(PartitionSerializationItem i_Item)
        {
            // The item is held by reference, so Name and FriendlyName reflect later changes made
            // to it.
            m_Item = i_Item;
        }

        public string Name
        {
            get { return m_Item.Name; }
        }

        public string FriendlyName
        {
            get { return m_Item.FriendlyName; }
        }
    }
}
