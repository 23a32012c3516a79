/*
 * Runs the hotkey-template window. The constructor localizes the controls and makes sure the
 * template folder and default template file exist. It then sets up the WinForms grid, builds a
 * TemplateManager bound to that grid and fills the application combo box. Grid rows line up by
 * index with the manager's CurrentSelectedAppMap.ActionItems, so the paint, edit and read-only
 * checks all read that list. Every save goes through TemplateManager.SaveTemplateFile, which is
 * gated by the shared Global.HasPendingChanges flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Lorvator.ActionPoint.Tablet;
using Lorvator.Languages;
using XmlDocument = System.Xml.XmlDocument;

namespace HotKeys_Manager
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class Window1 : ILocalizable
    {
        /// <summary>
        /// Holds the loaded mappings and keeps the grid in step with the current one. Importing a
        /// template replaces the whole instance.
        /// </summary>
        private TemplateManager templateManager;
        /// <summary>
        /// This is the last mapping accepted through the combo box, and its Filename is where
        /// pending edits get written. Choosing the new-template placeholder leaves it unchanged.
        /// </summary>
        private ApplicationMapping currentSelectedApp;

        public Window1()
        {
            InitializeComponent();
            Localize();
            // This must run before the TemplateManager below is built, because that constructor
            // throws FileNotFoundException when the default template file is missing.
            SetupFileStore();
            gridHotKeys.AutoGenerateColumns = false;

            Global.BuildDataGridView(gridHotKeys);
            gridHotKeys.RowTemplate.Height = 30;
            gridHotKeys.RowHeadersVisible = false;
            gridHotKeys.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(gridHotKeys_MouseDoubleClick);
            gridHotKeys.RowPrePaint += new DataGridViewRowPrePaintEventHandler(gridHotKeys_RowPrePaint);
            // The manager gets the grid, so each load, selection or item change rebinds the rows
            // to the current mapping's items.
            templateManager = new TemplateManager(TemplateManager.DefaultTemplateFile, gridHotKeys);
            TemplateManager.BuildMainDropDown(cmbApplication);
            cmbApplication.SelectedIndex = 0;
        }

        public void Localize()
        {

            Title = Lorvator.Languages.ReadCsv.SharedLocalizer.GetStringID((int)LocalizableStrings.HOT_KEY_MANAGER_TITLE);
            lblListHotKeysFor.Content = Lorvator.Languages.ReadCsv.SharedLocalizer.GetStringID((int)LocalizableStrings.LIST_HOTKEYS_FOR);
            btnClose.Content = Lorvator.Languages.ReadCsv.SharedLocalizer[Strings.Action.CANCEL];
            btnOk.Content = Lorvator.Languages.ReadCsv.SharedLocalizer[Strings.Action.OK];
            btnEdit.Content = Lorvator.Languages.ReadCsv.SharedLocalizer[Strings.Action.EDIT];
            buttonDelete.Content = Lorvator.Languages.ReadCsv.SharedLocalizer[Strings.Action.REMOVE];
            buttonImport.Content = Lorvator.Languages.ReadCsv.SharedLocalizer[Strings.Action.IMPORT];
            buttonSaveAs.Content = Lorvator.Languages.ReadCsv.SharedLocalizer[Strings.Action.SAVE_AS];
            // label1 stays visible only when the interface language is English.
            if (!ReadCsv.IsEnglish)
            {
                label1.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Set the BackColor of a row when the row is read-only
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void gridHotKeys_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            // The row index is used directly as a position in ActionItems, which works only while
            // the grid is bound to that list in the same order. Rows that are neither read-only
            // nor locked keep the back colour they already had.
            if (templateManager.CurrentSelectedAppMap.ActionItems[e.RowIndex].ReadOnly || templateManager.CurrentSelectedAppMap.ActionItems[e.RowIndex].Locked)
            {
                gridHotKeys.Rows[e.RowIndex].DefaultCellStyle.BackColor = System.Drawing.Color.LightGray;
            }
        }

        /// <summary>
        /// Opens the editor for the double-clicked row
        /// </summary>
        void gridHotKeys_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // HitTest reports a RowIndex of -1 when the click misses every data row, for
                // example on the column headers. The check below ignores such clicks.
                int inx = gridHotKeys.HitTest(e.X, e.Y).RowIndex;
                if (inx >= 0)
                {
                    if (!templateManager.CurrentSelectedAppMap.ActionItems[inx].ReadOnly
                       && !templateManager.CurrentSelectedAppMap.ActionItems[inx].Locked) //Do not allow read-only  and locked buttons to edit 
                    {
                        BringUpEditorWindow(gridHotKeys.Rows[inx]);
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("This item is read-only and can not be edited", "Can not edit", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                    }
                }
            }
        }

        /// <summary>
        /// Adds defaultNumberOfMaps blank, active Normal items with two-digit keys. For example, i
        /// = 0 gives "01", i = 8 gives "09", and i = 9 gives "10". AddActionItem throws on a
        /// repeated key, so the current mapping must not already hold any of these keys.
        /// </summary>
        void CreateDefaultRows()
        {
            for (int i = 0; i < TemplateManager.defaultNumberOfMaps; i++)
            {
                templateManager.AddActionItem(new ActionItem()
                {
                    Action = string.Empty,
                    ActionType = SoftkeyActions.Normal,
                    Active = true,
                    KeyNumber = ((i < 9) ? string.Format("0{0}", i + 1) : ((i + 1).ToString()))
                    
                });
            }
        }


        /// <summary>
        /// save and close
        /// </summary>
        void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // The template is written before Shutdown is requested.
            CommitChanges();
            System.Windows.Application.Current.Shutdown();
        }

        void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Answering No still shuts down, and the unsaved edits are dropped.
            if (Global.HasPendingChanges)
            {
                System.Windows.Forms.DialogResult dr = System.Windows.Forms.MessageBox.Show("You have unsaved changed. Do you want to save now?", "Pending Changes", System.Windows.Forms.MessageBoxButtons.YesNo, MessageBoxIcon.Error);
                if (dr == System.Windows.Forms.DialogResult.Yes)
                {
                    CommitChanges();
                }
            }
            System.Windows.Application.Current.Shutdown();
        }

        /// <summary>
        /// Saves all changed made to the current template
        /// </summary>
        void CommitChanges()
        {
            // The shown entry is saved, also while the new-template placeholder stays selected
            // after its dialog was cancelled. An entry with no Filename is skipped without saving.
            if (!string.IsNullOrEmpty(currentSelectedApp.Filename))
            {
                templateManager.SaveTemplateFile(currentSelectedApp.Filename);
            }
        }

        /// <summary>
        /// Pending edits go to the file of the mapping chosen before, before the new selection is
        /// handled.
        /// </summary>
        void cmbApplication_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Global.HasPendingChanges)
            {
                templateManager.SaveTemplateFile(this.currentSelectedApp.Filename);
            }

            if (cmbApplication.SelectedItem is ApplicationMapping)
            {
                ApplicationMapping selectedApp = cmbApplication.SelectedItem as ApplicationMapping;
                if (!selectedApp.IsDefault) //if is not default
                {
                    // BuildMainDropDown appends a placeholder entry with a null ID. Picking it
                    // opens the new-application dialog instead of selecting a mapping.
                    if (selectedApp.ID == null) //which means we need to build a new entry
                    {
                        NewApplication newApp = new NewApplication();
                        newApp.TemplateManager = templateManager;
                        // On success the combo is rebuilt from the saved file and the new entry is
                        // found by its FriendlyName. Setting SelectedItem raises this handler
                        // again, and that call selects the entry normally. On cancel the
                        // placeholder stays shown and currentSelectedApp keeps its old value.
                        if (newApp.ShowDialog().GetValueOrDefault(false) == true)
                        {
                            TemplateManager.BuildMainDropDown(cmbApplication);
                            foreach (ApplicationMapping map in cmbApplication.Items)
                            {
                                if (string.Compare(map.FriendlyName, newApp.AppFriendlyName) == 0)
                                {
                                    cmbApplication.SelectedItem = map;
                                    break;
                                }
                            }
                            return;
                        }
                        else
                        {
                            return;
                        }
                    }
                }

                // Only default entries and non-default entries that have an ID reach this point.
                currentSelectedApp = selectedApp;
                templateManager.SetCurrentApplicationMapping(selectedApp.ID); 
            }
        }

        void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens unless exactly one row is selected.
            if (gridHotKeys.SelectedRows.Count == 1)
            {
                int inx = gridHotKeys.SelectedRows[0].Index;
                if (!templateManager.CurrentSelectedAppMap.ActionItems[inx].ReadOnly
                        && !templateManager.CurrentSelectedAppMap.ActionItems[inx].Locked) //Do not allow read-only  and locked buttons to edit 
                {
                    BringUpEditorWindow(gridHotKeys.Rows[inx]);
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("This item is read-only and can not be edited", "Can not edit", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                }
            }
        }

        /// <summary>
        /// The editor gets the same ActionItem instance that the row shows, plus the manager, so
        /// its changes act on the live list. Refresh then redraws the grid after the modal dialog
        /// closes.
        /// </summary>
        void BringUpEditorWindow(DataGridViewRow row)
        {
            HotKeyEditor editor = new HotKeyEditor();
            editor.ActionsManager = templateManager;
            editor.ActionItem = templateManager.CurrentSelectedAppMap.ActionItems[row.Index];
            editor.SelectedRow = row;
            editor.Mode = EditMode.HotKeyItem;
            editor.ShowDialog();
            gridHotKeys.Refresh();
        }

        void SetupFileStore()
        {
            // CreateDirectory also creates any missing parent folders of the template path.
            if (!Directory.Exists(TemplateManager.TemplateFilesPath))
            {
                Directory.CreateDirectory(TemplateManager.TemplateFilesPath);
            }            

            if (!File.Exists(TemplateManager.DefaultTemplateFile))
            {
                // The default template is seeded from the embedded resource by loading it as XML
                // and saving it to disk. An existing default file is left as it is.
                Byte[] tmpl = Properties.Resources.Default;
                System.IO.MemoryStream stMem = new System.IO.MemoryStream(tmpl);
                var doc = new System.Xml.XmlDocument();
                doc.Load(stMem);
                doc.Save(TemplateManager.DefaultTemplateFile);
                stMem.Close();
                stMem.Dispose();
            }

        }

        void SetupColumnWidths() //Just another band-aid fix
        {
            // This gives the column before last all the grid width that the columns don't use,
            // minus the vertical scrollbar and 3 pixels. For example, columns totalling 600 in a
            // grid 700 wide, with a 17-pixel scrollbar, make that column 80 wider.
            int origTotalWidth = 0;
            foreach (DataGridViewColumn c in gridHotKeys.Columns) //going through each column and adding up the widths so we can calculate how much space is left
            {
                origTotalWidth += c.Width;
            }
            int remainingSpace = gridHotKeys.Width - origTotalWidth; //the remaining size of the grid
            gridHotKeys.Columns[gridHotKeys.Columns.Count - 2].Width += remainingSpace - System.Windows.Forms.SystemInformation.VerticalScrollBarWidth - 3;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            // This runs on Loaded and not in the constructor, once the window has been laid out.
            SetupColumnWidths();
        }

        private void buttonDelete_Click(object sender, RoutedEventArgs e)
        {
            /* If there are unsaved changes in the current template we need to save them */
            if (Global.HasPendingChanges)
            {
                templateManager.SaveTemplateFile(this.currentSelectedApp.Filename);
            }
            
            if (cmbApplication.SelectedItem is ApplicationMapping)
            {
                ApplicationMapping selectedApp = cmbApplication.SelectedItem as ApplicationMapping;
                //if is a default or the new-template entry do not allow removal
                if (selectedApp.IsDefault || (!selectedApp.IsDefault && selectedApp.ID == null))
                {
                    return;
                }
                MessageBoxResult MsgBoxResult = System.Windows.MessageBox.Show(ReadCsv.SharedLocalizer.GetStringID((int)LocalizableStrings.OK_TO_DELETE_TEMPLATE), ReadCsv.SharedLocalizer[Strings.Warning.WARNING], MessageBoxButton.OKCancel);
                if (MessageBoxResult.OK == MsgBoxResult)
                {
                    // RemoveApplicationMapping also saves the whole template to the current
                    // mapping's file.
                    templateManager.RemoveApplicationMapping(selectedApp.ID);
                }


                /*We need to rebind the dropdown list and update the currently selected item accordingly */
                TemplateManager.BuildMainDropDown(cmbApplication);
                cmbApplication.SelectedIndex = 0;
            }
        }

        private void buttonImport_Click(object sender, RoutedEventArgs e)
        {
            using(OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Filter = "HotKey Template (*.qmp)|*.qmp||";
                if (System.Windows.Forms.DialogResult.OK == ofd.ShowDialog())
                {
                    XmlDocument template = new XmlDocument();
                    // With a null XmlResolver, the loader doesn't fetch external DTDs or entities
                    // that the chosen file refers to.
                    template.XmlResolver = null;
                    template.Load(ofd.FileName);
                    // The imported file overwrites default.qmp, and a fresh manager reloads it
                    // from there. Edits held by the old manager are not saved first.
                    template.Save(TemplateManager.DefaultTemplateFile);
                    templateManager = new TemplateManager(TemplateManager.DefaultTemplateFile, gridHotKeys);
                    TemplateManager.BuildMainDropDown(cmbApplication);
                    cmbApplication.SelectedIndex = 0;
                
                }
            }
        }

        private void buttonSaveAs_Click(object sender, RoutedEventArgs e)
        {
            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                sfd.Filter = "HotKey Template (*.qmp)|*.qmp||";
                if (System.Windows.Forms.DialogResult.OK == sfd.ShowDialog())
                {
                    // All mappings, with their current edits, are written to the chosen path.
                    // SaveTemplateFile also clears Global.HasPendingChanges, even though
                    // default.qmp itself is not written here.
                    templateManager.SaveTemplateFile(sfd.FileName);
                }
            }
        }




    }
}
