/*
 * Keeps the application mappings read from a template XML file, tracks which one is current, and
 * mirrors its action items into an optional WinForms grid. OpenTemplateFile turns each Application
 * node into an ApplicationMapping and makes a default one current. The edit methods change
 * CurrentSelectedAppMap's items and then either rebind the grid or set Global.HasPendingChanges.
 * SaveTemplateFile rebuilds the whole XML document from memory and clears that flag. The static
 * members locate the template folder and fill a combo box straight from default.qmp, apart from
 * any instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.Diagnostics; 
using System.Runtime.InteropServices; 
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Drawing;
using Lorvator.Languages;
using Lorvator.ActionPoint.Tablet;

namespace HotKeys_Manager
{
    /// <summary>
    /// Methods that read CurrentSelectedAppMap need it set first, either by OpenTemplateFile or by
    /// SetCurrentApplicationMapping. A manager made by the parameterless or grid-only constructor
    /// starts without one.
    /// </summary>
    public class TemplateManager
    {
        private List<ApplicationMapping> _appMappings;
        /// <summary>
        /// BindGrid rebinds this grid, and SaveTemplateFile calls EndEdit on it before saving. When
        /// it is null, nothing is bound.
        /// </summary>
        private DataGridView _gridReferences; 


        /// <summary>
        /// This is the number of blank rows that CreateDefaultRows adds, keyed "01" through "30".
        /// </summary>
        public static int defaultNumberOfMaps = 30; 

        public ApplicationMapping CurrentSelectedAppMap { get; set; }

        public List<ApplicationMapping> ApplicationMappings
        {
            get { return _appMappings; }
        }

        #region Creation-Constructors
        public TemplateManager()
        {
            _appMappings = new List<ApplicationMapping>();
        }

        /// <summary>
        /// A missing file throws here before any list exists, whereas calling OpenTemplateFile on
        /// its own just returns.
        /// </summary>
        public TemplateManager(string TemplateFile)
        {
            if (!File.Exists(TemplateFile))
            {
                throw new FileNotFoundException(string.Format("{0} was not found", TemplateFile)); 
            }
            _appMappings = new List<ApplicationMapping>();
            OpenTemplateFile(TemplateFile); 
        }

        public TemplateManager(DataGridView grid)
        {
            _appMappings = new List<ApplicationMapping>();
            if (null != grid)
            {
                _gridReferences = grid; 
            }
        }

        /// <summary>
        /// The grid is stored before OpenTemplateFile runs, so the initial load already fills it.
        /// </summary>
        public TemplateManager(string TemplateFile, DataGridView grid)
        {
            if (!File.Exists(TemplateFile))
            {
                throw new FileNotFoundException(string.Format("{0} was not found", TemplateFile));
            }
            _appMappings = new List<ApplicationMapping>();
            if (null != grid)
            {
                _gridReferences = grid;
            }
            OpenTemplateFile(TemplateFile); 
        }
        #endregion
         
        #region Methods
        /// <summary>
        /// Keys are compared as strings, so "1" and "01" count as different keys. A duplicate
        /// throws before anything is added. This method rebinds the grid but doesn't set the
        /// pending-changes flag.
        /// </summary>
        public void AddActionItem(ActionItem AI)
        {
            foreach (ActionItem actItem in CurrentSelectedAppMap.ActionItems) //make sure we not adding another hotkey for the same key
            {
                if (actItem.KeyNumber == AI.KeyNumber)
                {
                    throw new Exception("can not add ActionItem with same Key Number as existing member"); 
                }
            }
            CurrentSelectedAppMap.ActionItems.Add(AI);
            BindGrid(); 
        }

        /// <summary>
        /// An item that isn't in the list is ignored, and the grid isn't rebound.
        /// </summary>
        public void RemoveActionItem(ActionItem AI)
        {
            if (CurrentSelectedAppMap.ActionItems.Contains(AI))
            {
                CurrentSelectedAppMap.ActionItems.Remove(AI);
                BindGrid(); 
            }
        }


        /// <summary>
        /// Only the first item with a matching key changes, and the grid isn't rebound. If no key
        /// matches, nothing changes and the pending flag keeps its value.
        /// </summary>
        public void UpdateActionItem(string Key, string ActionName, SoftkeyActions ActionType, string Action)
        {
            ActionItem foundItem = null; 
            foreach (ActionItem actionItem in CurrentSelectedAppMap.ActionItems)
            {
                if (actionItem.KeyNumber == Key)
                {
                    foundItem = actionItem;
                    break; 
                }
            }

            if (null != foundItem)
            {
                foundItem.Action = Action;
                foundItem.ActionType = ActionType;
                foundItem.ActionName = ActionName;
                Global.HasPendingChanges = true;
            }
        }

        /// <summary>
        /// ID must have a value, because ID.Value is read for each mapping. If several mappings
        /// match, the last one is removed. The template is saved to the current mapping's file
        /// whether or not anything was removed.
        /// </summary>
        public void RemoveApplicationMapping(Guid? ID)
        {
            ApplicationMapping appFound = null; 
            foreach (ApplicationMapping appMap in _appMappings)
            {
                if (appMap.ID == ID.Value)
                {
                    appFound = appMap;
                }
            }

            if (null != appFound) //if it was found
            {
                _appMappings.Remove(appFound); 
            }


            SaveTemplateFile(CurrentSelectedAppMap.Filename);
        }


        /// <summary>
        /// A null ID picks the first default mapping. Otherwise the mapping with an equal ID is
        /// picked. If nothing matches, CurrentSelectedAppMap keeps its previous value, and the grid
        /// is rebound to it either way.
        /// </summary>
        public void SetCurrentApplicationMapping(Guid? ID)
        {
            foreach (ApplicationMapping appMap in _appMappings)
            {
                /* if we are looking for the default hot key maps */
                if (null == ID && appMap.IsDefault)
                {
                    CurrentSelectedAppMap = appMap;
                    break;
                }

                if (null != ID && appMap.ID == ID.Value)
                {
                    CurrentSelectedAppMap = appMap;
                    break; 
                }
            }
            BindGrid(); 
        }

        /// <summary>
        /// A missing file returns at once and leaves the existing list alone. Otherwise the list is
        /// replaced. If several nodes are default, the last one becomes current. If none is,
        /// CurrentSelectedAppMap is left as it was.
        /// </summary>
        public void OpenTemplateFile(string file)
        {
            if (!File.Exists(file)) { return;  }
            _appMappings = new List<ApplicationMapping>();
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(file);
            XmlNodeList nodes = doc.SelectNodes("/LorvatorMapping/Applications/Application");
            ApplicationMapping appMapItem;
            foreach (XmlNode node in nodes)
            {
                appMapItem = new ApplicationMapping(node); 
                // Each mapping remembers the file it came from, and later saves use that path as
                // their target.
                appMapItem.Filename = file; 
                _appMappings.Add(appMapItem);
                if (appMapItem.IsDefault)
                {
                    CurrentSelectedAppMap = appMapItem; 
                }
            }
            BindGrid(); 
        }

        /// <summary>
        /// string.Compare here is culture- and case-sensitive. The first item whose key compares
        /// equal is returned, or null if none does.
        /// </summary>
        public ActionItem GetActionItem(string key)
        {
            foreach (ActionItem actItem in CurrentSelectedAppMap.ActionItems)
            {
                if (0 == string.Compare(actItem.KeyNumber, key))
                {
                    return actItem;
                }
            }
            return null; 
        }
 
        #endregion

        /// <summary>
        /// Builds a non-default mapping whose items are copied from every Map node in the embedded
        /// default template, then adds it and saves. The save runs before the new mapping becomes
        /// current, so it writes to the previous current mapping's file, which the new one also
        /// takes as its Filename. ProcessName is cut to its file name, so "C:\Tools\app.exe"
        /// becomes "app.exe", and a null stays null.
        /// </summary>
        public void CreateNewApplicationMapping(string FriendlyName,string ProcessName = null)
        {
            ApplicationMapping AppMap = new ApplicationMapping();
            AppMap.ActionItems = new List<ActionItem>();
            AppMap.Filename = CurrentSelectedAppMap.Filename;
            AppMap.FriendlyName = FriendlyName;
            AppMap.ProcessName = Path.GetFileName(ProcessName);
            AppMap.ID = System.Guid.NewGuid();
            AppMap.IsDefault = false; 

            Byte[] tmpl = Properties.Resources.Default;
            XmlDocument doc = new XmlDocument();
            System.IO.MemoryStream stMem = new MemoryStream(tmpl);
            doc.Load(stMem);
            XmlNodeList nodes = doc.SelectNodes("/LorvatorMapping/Applications/Application/Mappings/Map");

            int keyIndex = 0;

            foreach (XmlNode node in nodes)
            {
                ActionItem actItem = new ActionItem();                
                actItem.Action = null;
                // ReadOnly is read only when the attribute is present.
                if (node.Attributes["ReadOnly"] != null)
                {
                    actItem.ReadOnly = Convert.ToBoolean(node.Attributes["ReadOnly"].Value);
                }
                actItem.ActionName = node.SelectSingleNode("ActionName").InnerText;

                actItem.Active = true;
                actItem.Locked = false;
                actItem.Action = "(Uses Default)";

                if (node.Attributes["SoftKey"] != null) actItem.SoftKeyNumber = Convert.ToInt32(node.Attributes["SoftKey"].Value);
                // Read-only items keep the template's action type, looked up by its friendly name.
                // All other items start as Normal.
                if (actItem.ReadOnly)
                {
                    actItem.ActionType = TabletProcessing.GetActionTypeFromFriendlyName(node.SelectSingleNode("ActionType").InnerText);
                }
                else
                {
                    actItem.ActionType = SoftkeyActions.Normal;
                }                             
                
                // Keys come from each node's position, not from its Key attribute: the first node
                // gets "01", the tenth gets "10".
                actItem.KeyNumber = (keyIndex < 9) ? string.Format("0{0}", keyIndex + 1) : ((keyIndex + 1).ToString());                                
                // Each Map node needs an Image child holding valid Base64 text, or this step
                // throws.
                string encodedImageStr = node.SelectSingleNode("Image").InnerText;
                Byte[] imageBytes = Convert.FromBase64String(encodedImageStr);
                System.IO.MemoryStream ms = new MemoryStream(imageBytes, 0, imageBytes.Length);
                ms.Write(imageBytes, 0, imageBytes.Length);
                actItem.Image = System.Drawing.Image.FromStream(ms);

                AppMap.ActionItems.Add(actItem);
                keyIndex = keyIndex + 1;
            }
             
            _appMappings.Add(AppMap);
            SaveTemplateFile(CurrentSelectedAppMap.Filename);
            CurrentSelectedAppMap = AppMap; 
        }
            
        /// <summary>
        /// Writes the file fresh from the in-memory list instead of patching the existing one.
        /// EndEdit first commits any grid cell still being edited, so that value is included.
        /// </summary>
        public  void SaveTemplateFile(string file)
        {
            if (_gridReferences != null) _gridReferences.EndEdit(); 
            XmlDocument doc = new XmlDocument();            
            var qmap = doc.CreateElement("LorvatorMapping");
            doc.AppendChild(qmap);
            var apps = doc.CreateElement("Applications");
            qmap.AppendChild(apps);

            foreach (var app in _appMappings)
            {
                var appElem = doc.CreateElement("Application"); apps.AppendChild(appElem);
                // Default, Locked and ReadOnly attributes are written only when true. Key and
                // SoftKey are written on every map.
                if (app.IsDefault)
                {
                    var isDef = doc.CreateAttribute("Default"); isDef.Value = "1"; appElem.Attributes.Append(isDef);
                }
                var id = doc.CreateAttribute("ID"); id.Value = ((app.ID != null) ? app.ID.ToString() : null); appElem.Attributes.Append(id);
                var appInfo = doc.CreateElement("AppInfo"); appElem.AppendChild(appInfo);
                var friend = doc.CreateElement("FriendlyName"); friend.InnerText = app.FriendlyName; appInfo.AppendChild(friend);
                var procnm = doc.CreateElement("ProcessName"); procnm.InnerText = app.ProcessName; appInfo.AppendChild(procnm);
                var mappings = doc.CreateElement("Mappings"); appElem.AppendChild(mappings);
                foreach (ActionItem ai in app.ActionItems)
                {
                    XmlElement map = doc.CreateElement("Map");
                    XmlAttribute key = doc.CreateAttribute("Key"); key.Value = ai.KeyNumber; map.Attributes.Append(key);
                    XmlAttribute softKey = doc.CreateAttribute("SoftKey"); softKey.Value = ai.SoftKeyNumber.ToString();map.Attributes.Append(softKey);
                    if (ai.Locked)
                    {
                        var lck = doc.CreateAttribute("Locked"); lck.Value="True";map.Attributes.Append(lck);
                    }
                    if (ai.ReadOnly)
                    {
                        var ro = doc.CreateAttribute("ReadOnly"); ro.Value="True";map.Attributes.Append(ro);
                    }
                    var act = doc.CreateElement("Active"); act.InnerText = ai.Active.ToString(); map.AppendChild(act);
                    var actType = doc.CreateElement("ActionType"); actType.InnerText = ai.ActionType.ToString(); map.AppendChild(actType);
                    var actName = doc.CreateElement("ActionName"); actName.InnerText = ai.ActionName; map.AppendChild(actName);
                    var act2 = doc.CreateElement("Action"); act2.InnerText = ai.Action; map.AppendChild(act2);
                    var imageData = doc.CreateElement("Image");
                    // Images are saved in their original RawFormat. An item without an image still
                    // gets an empty Image element.
                    if (ai.Image != null)
                    {
                        MemoryStream ms = new MemoryStream();
                        ai.Image.Save(ms, ai.Image.RawFormat);
                        imageData.InnerText = Convert.ToBase64String(ms.ToArray());
                    }
                    map.AppendChild(imageData);
                    // A nested Actions block appears only when the item has at least one sub-item,
                    // and each sub-item carries its name, type and action.
                    if (ai.ListItems != null && ai.ListItems.Count > 0)
                    {
                        XmlElement actionsElm = doc.CreateElement("Actions");
                        map.AppendChild(actionsElm);
                        foreach (ActionItem aci in ai.ListItems)
                        {
                            XmlElement actionElm = doc.CreateElement("Action");
                            actionsElm.AppendChild(actionElm);
                            var actionName = doc.CreateElement("ActionName"); actionName.InnerText = aci.ActionName; actionElm.AppendChild(actionName);
                            var actionType = doc.CreateElement("ActionType"); actionType.InnerText = aci.ActionType.ToString(); actionElm.AppendChild(actionType);
                            var action = doc.CreateElement("Action"); action.InnerText = aci.Action; actionElm.AppendChild(action);

                        }

                    }

                    


                    mappings.AppendChild(map);
                }
                
            }


            doc.Save(file);
            // The flag is cleared only after doc.Save returns, so a save that throws leaves it
            // set.
            Global.HasPendingChanges = false; 

        }
               
        private  void BindGrid()
        {
            if (_gridReferences != null)
            {
                // Setting DataSource to null first makes the grid rebuild its rows even when the
                // same list instance is assigned again.
                _gridReferences.DataSource = null; 
                _gridReferences.DataSource = CurrentSelectedAppMap.ActionItems; 
            }
        }

        /// <summary>
        /// The per-user template folder lives under the local application data directory, and
        /// default.qmp sits inside it.
        /// </summary>
        public static string TemplateFilesPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Lorvator\Mappings\");
        public static string DefaultTemplateFile = Path.Combine(TemplateManager.TemplateFilesPath,"default.qmp");

        /// <summary>
        /// Reads default.qmp from disk rather than any manager's list, so it shows only what has
        /// been saved. If the folder is missing, it returns without touching the combo. A parse
        /// failure is traced and shown, and the list stays empty. With no mappings, the combo keeps
        /// its old items. Otherwise the localized new-template placeholder with a null ID goes
        /// last, and the entries show their FriendlyName.
        /// </summary>
        public static void BuildMainDropDown(System.Windows.Controls.ComboBox combo)
        {
            try
            {
                if (!Directory.Exists(TemplateManager.TemplateFilesPath))
                {
                    return; 
                }
                /*Set the Current loaded template begging with the default*/
                Global.CurrentLoadedTemplate = TemplateManager.DefaultTemplateFile;
                List<ApplicationMapping> ApplicationMappings = new List<ApplicationMapping>(); 
                try
                {

                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(DefaultTemplateFile);
                    XmlNodeList nodes = doc.SelectNodes("/LorvatorMapping/Applications/Application");
                    ApplicationMapping appMapItem;
                    foreach (XmlNode node in nodes)
                    {
                        appMapItem = new ApplicationMapping(node);
                        appMapItem.Filename = TemplateManager.DefaultTemplateFile;
                        ApplicationMappings.Add(appMapItem); 
                    }
                }
                catch (Exception x)
                {
                    System.Diagnostics.Trace.WriteLine(x.ToString());
                    System.Windows.Forms.MessageBox.Show("111 " + x.ToString()); 
                }
                if (ApplicationMappings.Count > 0)
                {
                    ApplicationMapping newApp = new ApplicationMapping();
                    newApp.FriendlyName = ReadCsv.SharedLocalizer.GetStringID((int)LocalizableStrings.NEW_TEMPLATE);
                    newApp.ID = null;
                    newApp.IsDefault = false; 
                    ApplicationMappings.Add(newApp);
                    combo.ItemStringFormat = null;
                    combo.ItemsSource = ApplicationMappings;
                    combo.DisplayMemberPath = "FriendlyName"; 
                }
            }
            catch (Exception x)
            {
                System.Diagnostics.Trace.WriteLine(x.ToString());
                System.Windows.Forms.MessageBox.Show(x.ToString());
            }
        } 

    }
}
