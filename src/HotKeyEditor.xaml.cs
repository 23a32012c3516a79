/*
 * Modal dialog that edits one action: either a hot key row from the main grid or an ActionItem
 * inside a list. Before ShowDialog, the caller sets Mode and then either SelectedRow with
 * ActionsManager or ActionItem, because Window_Loaded reads them. Window_Loaded fills the type
 * combo box, loads the current values and selects the stored type. Each type change runs through
 * cmbActionType_SelectionChanged and SetBrowseButtonStatus, which swap between the action text box
 * and the list combo box, set the hint and enable or disable Browse. On OK, HotKeyItem mode passes
 * the values to the TemplateManager, while the list modes write them into the ActionItem object
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Lorvator.ActionPoint.Tablet;
using Lorvator.Languages;

namespace HotKeys_Manager
{
    /// <summary>
    /// Interaction logic for HotKeyEditor.xaml
    /// </summary>
    public partial class HotKeyEditor : Window, ILocalizable
    {
        /// <summary>
        /// Holds the action text saved when a list or Lorvator type replaced it with a placeholder.
        /// It is written back whenever any other type is chosen, and it stays null until one of
        /// those two types has been picked.
        /// </summary>
        string previousActionText;

        /// <summary>
        /// Used in HotKeyItem mode, and read by SetActionType in LorvatorItem mode. Cells are read
        /// by position from Global.BuildDataGridView's layout: 0 key number, 3 name, 4 type, 5
        /// action.
        /// </summary>
        public DataGridViewRow SelectedRow
        {
            get;
            set;
        }
        
        /// <summary>
        /// Receives the edited values on OK in HotKeyItem mode. Browse also uses it to fetch the
        /// ActionItem whose list is opened, keyed by the row's key number.
        /// </summary>
        public TemplateManager ActionsManager
        {
            get;
            set;
        }

        /// <summary>
        /// Edited in place in ListModeItem and LorvatorItem modes, so whoever holds the same object
        /// sees the changes. BuildListOfItems reads its ListItems.
        /// </summary>
        public ActionItem ActionItem
        {
            get;
            set;
        }

        /// <summary>
        /// Must be set before the window loads, since Window_Loaded, SetActionType and OK all
        /// branch on it.
        /// </summary>
        public EditMode Mode
        {
            get;
            set;
        }

        /// <summary>
        /// Entries are read by position in SetBrowseButtonStatus: 0 none, 1 application, 2 file, 3
        /// command, 4 keystrokes and gamepad, 5 list of actions. Index 6 is read for
        /// LorvatorAction, but that type is never added to the combo box.
        /// </summary>
        public string[] Hints = new string[] { ReadCsv.SharedLocalizer.GetStringID(Strings.hot_key_manager_action_hints_0), 
                                               ReadCsv.SharedLocalizer.GetStringID(Strings.hot_key_manager_action_hints_1), 
                                               ReadCsv.SharedLocalizer.GetStringID(Strings.hot_key_manager_action_hints_2),
                                               ReadCsv.SharedLocalizer.GetStringID(Strings.hot_key_manager_action_hints_4),
                                               ReadCsv.SharedLocalizer.GetStringID(Strings.hot_key_manager_action_hints_6),
                                               ReadCsv.SharedLocalizer.GetStringID(Strings.hot_key_manager_action_hints_5)
                                            };
       
        public HotKeyEditor()
        {
            // Localize runs after InitializeComponent because the named controls it sets exist
            // only from then on.
            InitializeComponent();
            Localize();
        }

        public void Localize()
        {
            labelActionName.Content = ReadCsv.SharedLocalizer.GetStringID(Strings.hot_key_manager_key_item_name);
            labelActionType.Content = ReadCsv.SharedLocalizer.GetStringID(Strings.hot_key_manager_key_item_type);
            btnBrowse.Content = ReadCsv.SharedLocalizer[Strings.MacrosGallery__Browse];
            btnOkay.Content = ReadCsv.SharedLocalizer[Strings.MacrosGallery__OK];
            btnCancel.Content = ReadCsv.SharedLocalizer[Strings.MacrosGallery__Cancel];
            // In English the two browse hints are replaced with fixed text. Other languages keep
            // the localized entries the Hints field was built with.
            if (ReadCsv.IsEnglish)
            {
                Hints[1] = "Browse to locate the 'Exe' file for the application this action will open/launch.";
                Hints[2] = "Browse to locate the file this action will open (using the default application).";
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Callers such as ListOfActions.BringUpEditor act only on a true result, so Cancel
            // counts as no change.
            DialogResult = null;
            Close();
        }

        private void btnOkay_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;

            if (Mode == EditMode.HotKeyItem)
            {
                // Column 0 holds the key number that identifies the item to update. The typed name
                // is converted back to its English form with GetEnglish before it is passed on.
                string keynumber = SelectedRow.Cells[0].Value.ToString();
                var softkeyAction = cmbActionType.SelectedValue as SoftKeyActionsItem;
                string actionName = ReadCsv.SharedLocalizer.GetEnglish(txtActionName.Text);
                ActionsManager.UpdateActionItem(keynumber, actionName, 
                    softkeyAction.Action, txtAction.Text);
            }
            else if (Mode == EditMode.ListModeItem || Mode == EditMode.LorvatorItem)
            {
                // Writes straight into the shared ActionItem. ListOfActions then rebinds its grid
                // to show the new values.
                ActionItem.Action = txtAction.Text;
                ActionItem.ActionName = txtActionName.Text;
                SoftKeyActionsItem item = cmbActionType.SelectedItem as SoftKeyActionsItem;
                ActionItem.ActionType = item.Action;
            }

            Close();
        }

        /// <summary>
        /// Builds the action type list, leaving out LorvatorAction and ConvertCurrentPageToSlide.
        /// In ListModeItem and LorvatorItem modes ListOfActions is also left out, so a list cannot
        /// contain another list.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // build action types combobox list
            List<SoftKeyActionsItem> listOfActions = new List<SoftKeyActionsItem>();

            foreach (SoftkeyActions actionType in Enum.GetValues(typeof(SoftkeyActions)))
            {
                if (actionType != SoftkeyActions.LorvatorAction && actionType != SoftkeyActions.ConvertCurrentPageToSlide)
                {
                    if ((Mode == EditMode.ListModeItem || Mode == EditMode.LorvatorItem) &&
                        actionType == SoftkeyActions.ListOfActions)
                    { }
                    else
                    {
                        listOfActions.Add(new SoftKeyActionsItem(actionType));
                    }
                }
            }


            // Setting SelectedIndex fires SelectionChanged, which replaces txtAction's text. That
            // is why the row or item values are loaded only after this.
            cmbActionType.ItemsSource = listOfActions;
            // The type list is built before any values are loaded. In HotKeyItem mode the action
            // and name come from row cells 5 and 3, each only if that cell is not null.
            cmbActionType.SelectedIndex = 0;


            if (Mode == EditMode.HotKeyItem)
            {
               if( SelectedRow.Cells[5].Value != null)
                    txtAction.Text = SelectedRow.Cells[5].Value.ToString();
               if (SelectedRow.Cells[3].Value != null)
                   txtActionName.Text = SelectedRow.Cells[3].Value.ToString();
                txtAction.Visibility = System.Windows.Visibility.Visible;
                cmbListOfActions.Visibility = System.Windows.Visibility.Hidden;
            }
            else if (Mode == EditMode.ListModeItem || 
                     Mode == EditMode.LorvatorItem)
            {
                // Only the list modes make the name editable here, and they show the list combo
                // box in place of the action text box.
                txtActionName.IsReadOnly = false;
                txtAction.Text = ActionItem.Action;
                txtActionName.Text = ActionItem.ActionName;
                // Remove matches on the action value through SoftKeyActionsItem.Equals, so a new
                // instance finds an equal entry.
                listOfActions.Remove(new SoftKeyActionsItem(SoftkeyActions.ListOfActions));
                txtAction.Visibility = System.Windows.Visibility.Hidden;
                cmbListOfActions.Visibility = System.Windows.Visibility.Visible;
                BuildListOfItems();
            }

            
            // Runs last, so the saved action text is the one loaded above.
            SetActionType();
        }

        /// <summary>
        /// Picks the combo item matching the stored type. Changing the selection raises
        /// SelectionChanged, which replaces txtAction's text, so the text is saved first and put
        /// back after.
        /// </summary>
        private void SetActionType()
        {
            string actionText = txtAction.Text;
            // HotKeyItem and LorvatorItem match by display text against row cell 4, while
            // ListModeItem matches by enum value against ActionItem.ActionType. If nothing
            // matches, the selection stays at index 0.
            if (Mode == EditMode.HotKeyItem || Mode == EditMode.LorvatorItem)
            {
                foreach (SoftKeyActionsItem item in cmbActionType.Items)
                {
                    if (string.Compare(item.ToString(), SelectedRow.Cells[4].Value.ToString()) == 0)
                    {
                        cmbActionType.SelectedItem = item;
                        break;
                    }
                }
                
            }else if (Mode == EditMode.ListModeItem)
            {
                foreach (SoftKeyActionsItem item in cmbActionType.Items)
                {
                    if(item.Action == ActionItem.ActionType)
                    {
                        cmbActionType.SelectedItem = item;
                        break;
                    }
                }
            }
            // Puts back the text that the selection change in the loop may have overwritten.
            // SetBrowseButtonStatus is then called explicitly, because the selection change only
            // fires when the item actually differs.
            txtAction.Text = actionText;
            SetBrowseButtonStatus();
        }

        /// <summary>
        /// Fills the list combo box with one friendly name per LorvatorActions value, in the enum's
        /// declaration order, and selects the first.
        /// </summary>
        private void BuildLorvatorActionItems()
        {
            List<string> actions = new List<string>();
           
            foreach (LorvatorActions lorvatorAction in Enum.GetValues(typeof(LorvatorActions)))
            {
                actions.Add(TabletProcessing.GetActionFriendlyName(lorvatorAction));
            }

            cmbListOfActions.ItemsSource = actions;
            cmbListOfActions.SelectedIndex = 0;
        }

        /// <summary>
        /// Shows each list entry as "name / action", so an item named Open with action notepad.exe
        /// reads "Open / notepad.exe". If ActionItem or its ListItems is null, the combo box keeps
        /// whatever it showed before.
        /// </summary>
        private void BuildListOfItems()
        {
            if (ActionItem != null && ActionItem.ListItems != null)
            {
                List<string> items = new List<string>();
                foreach (ActionItem item in ActionItem.ListItems)
                {
                    items.Add(string.Format("{0} / {1}",item.ActionName,item.Action));
                }

                cmbListOfActions.ItemsSource = items;
                cmbListOfActions.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Starts by showing the text box, and only list or Lorvator types switch to the combo box.
        /// Each case sets the hint and whether Browse is enabled.
        /// </summary>
        private void SetBrowseButtonStatus()
        {
            // Every type first resets to the text box. Only the ListOfActions and LorvatorAction
            // cases swap to the combo box.
            txtAction.Visibility = System.Windows.Visibility.Visible;
            cmbListOfActions.Visibility = System.Windows.Visibility.Hidden;

            var itemSelected = cmbActionType.SelectedItem as SoftKeyActionsItem;

            switch (itemSelected.Action)
            {
                // Keystroke and gamepad types take typed input only, so they share one hint and
                // leave Browse disabled.
                case SoftkeyActions.KeyStrokes:
                case SoftkeyActions.GamePadButton:
                case SoftkeyActions.GamePadButtonToggle:
                case SoftkeyActions.GamePadThumbAxisXPositive:
                case SoftkeyActions.GamePadThumbAxisXNegative:
                case SoftkeyActions.GamePadThumbAxisYPositive:
                case SoftkeyActions.GamePadThumbAxisYNegative:
                    labelHint.Text = Hints[4];
                    btnBrowse.IsEnabled = false;
                    break;
                case SoftkeyActions.Command:
                    labelHint.Text = Hints[3];
                    btnBrowse.IsEnabled = false;
                    break;
                case SoftkeyActions.None:
                case SoftkeyActions.ConvertCurrentPageToSlide:
                    labelHint.Text = Hints[0];
                    btnBrowse.IsEnabled = false;
                    break;
                case SoftkeyActions.Application:
                    labelHint.Text = Hints[1];
                    btnBrowse.IsEnabled = true;
                    break;
                case SoftkeyActions.File:
                    labelHint.Text = Hints[2];
                    btnBrowse.IsEnabled = true;
                    break;
                // Browse stays enabled here because, with the caption set by the selection
                // handler, it opens the list editor rather than a file dialog.
                case SoftkeyActions.ListOfActions:
                    btnBrowse.IsEnabled = true;
                    txtAction.Visibility = System.Windows.Visibility.Hidden;
                    cmbListOfActions.Visibility = System.Windows.Visibility.Visible;
                    BuildListOfItems();
                    labelHint.Text = Hints[5];
                    break;
                case SoftkeyActions.LorvatorAction:
                    btnBrowse.IsEnabled = false;
                    txtAction.Visibility = System.Windows.Visibility.Hidden;
                    cmbListOfActions.Visibility = System.Windows.Visibility.Visible;
                    BuildLorvatorActionItems();
                    labelHint.Text = Hints[6];
                    break;
            }
        }

        private void cmbActionType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The placeholder branches save the current text in previousActionText before
            // replacing it. Example: typing calc.exe under Application and then choosing List of
            // Actions shows "List of Actions", and choosing File afterwards restores calc.exe.
            SoftkeyActions action = (cmbActionType.SelectedItem as SoftKeyActionsItem).Action;
            if (action == SoftkeyActions.ListOfActions)
            {
                txtAction.IsReadOnly = true;
                previousActionText = txtAction.Text;
                txtAction.Text = "List of Actions";
                // The caption set here is what btnBrowse_Click compares against to decide whether
                // to open the list editor.
                btnBrowse.Content = ReadCsv.SharedLocalizer.GetStringID(Strings.hot_key_manager_action_hint_list_of_actions);
            }
            else if (action == SoftkeyActions.LorvatorAction)
            {
                txtAction.IsReadOnly = true;
                previousActionText = txtAction.Text;
                txtAction.Text = "Lorvator Actions";
            }
            else
            {
                txtAction.IsReadOnly = false;
                txtAction.Text = previousActionText;
                // The "..." suffix must match the string btnBrowse_Click compares with. The
                // caption has it only after this branch has run, since Localize sets it without
                // the suffix.
                btnBrowse.Content = ReadCsv.SharedLocalizer[Strings.MacrosGallery__Browse] + "...";
            }
            SetBrowseButtonStatus();
        }

        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            // Browse has two jobs, chosen by the button's current caption: a file dialog for
            // ordinary types, or the list editor for ListOfActions.
            if (string.Compare(btnBrowse.Content.ToString(), ReadCsv.SharedLocalizer[Strings.MacrosGallery__Browse] + "...") == 0)
            {
                using (OpenFileDialog openDialog = new OpenFileDialog())
                {
                    SoftkeyActions actionType = (cmbActionType.SelectedItem as SoftKeyActionsItem).Action;
                    if (actionType == SoftkeyActions.Application)
                    {
                        // Application types are limited to .exe files, and all other types accept
                        // any file. The using block disposes the WinForms dialog.
                        openDialog.Filter = "Executables (*.exe)|*.exe";
                    }
                    else
                    {
                        openDialog.Filter = "All Files (*.*)|*.*";
                    }

                    System.Windows.Forms.DialogResult dialogResult = openDialog.ShowDialog();

                    if (dialogResult == System.Windows.Forms.DialogResult.OK)
                    {
                        txtAction.Text = openDialog.FileName;
                    }
                }
            }
            else
                if (string.Compare(btnBrowse.Content.ToString(),
                    ReadCsv.SharedLocalizer.GetStringID(Strings.hot_key_manager_action_hint_list_of_actions)) == 0)
                {
                    ListOfActions loa = new ListOfActions();
                    // Fetches the row's ActionItem from the manager by key number and opens it in
                    // a nested ListOfActions dialog. Afterwards the combo box is rebuilt from this
                    // window's ActionItem list.
                    loa.ActionItem = ActionsManager.GetActionItem(SelectedRow.Cells[0].Value.ToString());
                    loa.ShowDialog();
                    BuildListOfItems();
                }
        }

        /// <summary>
        /// defines the action item in combo box
        /// </summary>
        public class SoftKeyActionsItem : IEquatable<SoftKeyActionsItem>
        {
            /// <summary>
            /// Wraps a SoftkeyActions value so the combo box can show a localized name while the
            /// code reads back the enum.
            /// </summary>
            SoftkeyActions action;

            public SoftKeyActionsItem(SoftkeyActions anAction)
            {
                action = anAction;
            }

            public string FriendlyName
            {
                get
                {
                    return TabletProcessing.GetActionTypeFriendlyName(action);
                }
            }

            public override string ToString()
            {
                // The combo box displays this localized name, and SetActionType compares it with
                // row cell 4.
                return TabletProcessing.GetLocalizedActionTypeFriendlyName(action);
            }

            public SoftkeyActions Action
            {
                get
                {
                    return action;
                }
                set
                {
                    action = value;
                }
            }

            #region IEquatable<SoftKeyActionsItem> Members

            /// <summary>
            /// Equality and hash use only the action value, so two separate instances for the same
            /// action are equal. List.Remove relies on this to find an entry.
            /// </summary>
            public bool Equals(SoftKeyActionsItem other)
            {
                return other.Action == this.Action;
            }

            #endregion

            public override bool Equals(object obj)
            {
                if (!(obj is SoftKeyActionsItem))
                    return false;

                return action.Equals((obj as SoftKeyActionsItem).action);
            }

            public override int GetHashCode()
            {
                return action.GetHashCode();
            }
        }
        #region Enumns

        /// <summary>
        /// Names seven hint positions, 0 through 6, the same range that SetBrowseButtonStatus reads
        /// from Hints.
        /// </summary>
        public enum HintsEnum
        {
            None,
            OpenApplication,
            OpenFile,
            OpenSite,
            KeyStroke,
            ListofActions,
            LorvatorAction
        }
        #endregion


    }
}
