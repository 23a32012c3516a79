/*
 * Holds one application's key mapping, read from an Application element of a template's XML. The
 * constructor reads the Default and ID attributes and the two AppInfo names. It then turns each
 * Mappings/Map element into an ActionItem, and the Action elements nested under that Map become
 * the item's ListItems. ReadAction fills the three fields that a key and a list item share,
 * turning the ActionType text back into the enum.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Lorvator.ActionPoint.Tablet
{
    /// <summary>
    /// One application's keys in a template file.
    /// </summary>
    public class ApplicationMapping
    {
        public List<ActionItem> ActionItems { get; set; }
        public string Filename { get; set; }
        public string FriendlyName { get; set; }
        public string ProcessName { get; set; }
        public Guid? ID { get; set; }
        public bool IsDefault { get; set; }

        public ApplicationMapping()
        {
        }

        /// <summary>
        /// Reads an Application element as TemplateManager.SaveTemplateFile writes it.
        /// </summary>
        public ApplicationMapping(XmlNode node)
        {
            // A missing Default attribute means not default, and only the exact value "1" counts.
            IsDefault = node.Attributes["Default"] != null && node.Attributes["Default"].Value == "1";
            string id = node.Attributes["ID"].Value;
            // An empty ID attribute gives a null ID rather than Guid.Empty.
            ID = string.IsNullOrEmpty(id) ? (Guid?)null : new Guid(id);
            FriendlyName = node.SelectSingleNode("AppInfo/FriendlyName").InnerText;
            ProcessName = node.SelectSingleNode("AppInfo/ProcessName").InnerText;
            ActionItems = new List<ActionItem>();
            foreach (XmlNode map in node.SelectNodes("Mappings/Map"))
            {
                ActionItem item = ReadAction(map);
                item.KeyNumber = map.Attributes["Key"].Value;
                item.SoftKeyNumber = Convert.ToInt32(map.Attributes["SoftKey"].Value);
                // Locked and ReadOnly are optional and read as false when absent;
                // Convert.ToBoolean takes "True" or "False" in any letter case.
                item.Locked = map.Attributes["Locked"] != null && Convert.ToBoolean(map.Attributes["Locked"].Value);
                item.ReadOnly = map.Attributes["ReadOnly"] != null && Convert.ToBoolean(map.Attributes["ReadOnly"].Value);
                item.Active = Convert.ToBoolean(map.SelectSingleNode("Active").InnerText);
                string image = map.SelectSingleNode("Image").InnerText;
                // An empty Image element leaves Image null, as the test template's key 02 expects.
                if (image.Length > 0)
                {
                    item.Image = System.Drawing.Image.FromStream(new MemoryStream(Convert.FromBase64String(image)));
                }
                // ListItems is always a list, empty when the Map has no Actions, so callers can
                // add to it directly.
                item.ListItems = new List<ActionItem>();
                foreach (XmlNode action in map.SelectNodes("Actions/Action"))
                {
                    item.ListItems.Add(ReadAction(action));
                }
                ActionItems.Add(item);
            }
        }

        private static ActionItem ReadAction(XmlNode node)
        {
            return new ActionItem
            {
                ActionName = node.SelectSingleNode("ActionName").InnerText,
                ActionType = TabletProcessing.GetActionTypeFromFriendlyName(node.SelectSingleNode("ActionType").InnerText),
                Action = node.SelectSingleNode("Action").InnerText
            };
        }
    }
}
