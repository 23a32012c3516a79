using Qwizdom.ActionPoint;
using Qwizdom.Common;

namespace HotKeys_Manager
{
    /// <summary>
    /// Determines the item content, i.e. content for a new ActionItem, ListModeItem, or QwizdomItem
    /// </summary>
    public enum EditMode
    {
        /// <summary>
        /// Declaration order fixes the underlying values at 0, 1 and 2, so reordering changes them.
        /// </summary>
        ActionItem,
        ListModeItem,
        QwizdomItem
    }

}
