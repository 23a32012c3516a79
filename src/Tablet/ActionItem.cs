using System.Collections.Generic;
using System.Drawing;
using Lorvator.Languages;

namespace Lorvator.ActionPoint.Tablet
{
    /// <summary>
    /// One key of an application mapping, or one item of a key's list of actions. The grid binds
    /// its properties by name.
    /// </summary>
    public class ActionItem
    {
        public string KeyNumber { get; set; }
        public int SoftKeyNumber { get; set; }
        public Image Image { get; set; }
        public bool Active { get; set; }
        public string ActionName { get; set; }
        public SoftkeyActions ActionType { get; set; }
        public string Action { get; set; }
        public bool ReadOnly { get; set; }
        public bool Locked { get; set; }
        public List<ActionItem> ListItems { get; set; }

        public string LocalizedActionName
        {
            get { return ReadCsv.SharedLocalizer[ActionName]; }
        }

        public string ActionTypeFriendlyName
        {
            get { return TabletProcessing.GetLocalizedActionTypeFriendlyName(ActionType); }
        }
    }
}
