using Lorvator.ActionPoint.Tablet;
using Lorvator.Languages;

namespace HotKeys_Manager
{
    /// <summary>
    /// Determines the item content, i.e. content for a new HotKeyItem, ListModeItem, or LorvatorItem
    /// </summary>
    public enum EditMode
    {
        /// <summary>
        /// Declaration order fixes the underlying values at 0, 1 and 2, so reordering changes them.
        /// </summary>
        HotKeyItem,
        ListModeItem,
        LorvatorItem
    }

}
