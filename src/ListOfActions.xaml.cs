/*
 * Modal dialog for editing the actions stored in an ActionItem's ListItems, shown through a
 * WinForms grid. The grid reuses Global's column layout without the key number and icon columns
 * and binds directly to ListItems, so a row index is also a list index. Add, Edit and a
 * double-click each open HotKeyEditor in ListModeItem mode on one list item, and the editor writes
 * into that item directly. After a confirmed edit, and after a delete, the grid is rebound and
 * Global.HasPendingChanges is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using Forms = System.Windows.Forms;
using Lorvator.ActionPoint.Tablet;
using Lorvator.Languages;

namespace HotKeys_Manager
{
    /// <summary>
    /// Interaction logic for ListOfActions.xaml
    /// </summary>
    public partial class ListOfActions : Window, ILocalizable
    {
        public ActionItem ActionItem { get; set; }

        public ListOfActions()
        {
            InitializeComponent();
            Localize();
            // Turning column generation off before BuildDataGridView keeps the grid to Global's
            // bound columns. Blocking the new-row line keeps every grid row backed by a list item.
            gridActions.AutoGenerateColumns = false;
            gridActions.AllowUserToAddRows = false;
            Global.BuildDataGridView(gridActions);
            // Each removal shifts the remaining columns left, so removing index 0 twice drops the
            // key number column and then the icon column. That leaves the hidden Active column,
            // name, type and action.
            gridActions.Columns.Remove(gridActions.Columns[0]);     
            gridActions.Columns.Remove(gridActions.Columns[0]);
            // The grid is a WinForms control, so its double-click is wired with a WinForms
            // MouseEventHandler in code.
            gridActions.MouseDoubleClick += new MouseEventHandler(gridActions_MouseDoubleClick);
        }

        public void Localize()
        {
            btnAdd.Content = ReadCsv.SharedLocalizer[Strings.BookmarkBrowser__Add];
            btnClose.Content = ReadCsv.SharedLocalizer.GetStringID(Strings.Action_Screens_Confirmation_Button_Cancel);
            btnDelete.Content = ReadCsv.SharedLocalizer[Strings.GenericMessageBoxStrings_Delete];
            btnEdit.Content = ReadCsv.SharedLocalizer[Strings.LayoutBrowser__Edit];
            btnOk.Content = ReadCsv.SharedLocalizer[Strings.MacrosGallery__OK];
        }

        void gridActions_MouseDoubleClick(object sender, Forms.MouseEventArgs e)
        {
            // HitTest returns a row index of -1 over the header or empty space, which the check
            // below filters out. Example: a click on the first data row gives 0, which opens
            // ListItems[0].
            int rowIndex = gridActions.HitTest(e.X, e.Y).RowIndex;

            // just making sure we are not over column header but we are over one of the items
            if (rowIndex >= 0)
            {
                BringUpEditor(ActionItem.ListItems[rowIndex]);
            }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = null;
            Close();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Creates the list on first use, so an action that has no list yet can still receive
            // items.
            if (ActionItem.ListItems == null)
                ActionItem.ListItems = new List<ActionItem>();

            // The new item starts as type None and active. It is added before the editor opens, so
            // it stays in the list whichever button closes the editor.
            ActionItem item = new ActionItem()
            {
                Action = null,
                ActionName = null,
                ActionType = SoftkeyActions.None,
                Active = true,
                KeyNumber = null
            };

            ActionItem.ListItems.Add(item);
            BringUpEditor(item);
        }
 
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            if (gridActions.SelectedRows.Count == 1)
            {
                BringUpEditor(ActionItem.ListItems[gridActions.SelectedRows[0].Index]);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (ActionItem != null && ActionItem.ListItems != null && 
                ActionItem.ListItems.Count > 0)
            {
                // The grid is bound only when there is something to show. With an empty list, the
                // first binding comes from BringUpEditor after a confirmed edit.
                gridActions.DataSource = ActionItem.ListItems;
            }
        }

        private void BringUpEditor(ActionItem ai)
        {
            HotKeyEditor dlgHotKeyEditor = new HotKeyEditor();
            dlgHotKeyEditor.Mode = EditMode.ListModeItem;
            dlgHotKeyEditor.ActionItem = ai;


            bool? result = dlgHotKeyEditor.ShowDialog();

            if (result.HasValue && result.Value)
            {
                // Clearing DataSource and setting it again forces the grid to re-read the list,
                // since a List raises no change notifications for the edit made by the editor.
                gridActions.DataSource = null;
                gridActions.DataSource = ActionItem.ListItems;
                Global.HasPendingChanges = true;
            }
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (gridActions.SelectedRows.Count == 1)
            {
                // The selected row index is used directly as the list index, then the grid is
                // rebound so its rows match the shortened list.
                ActionItem.ListItems.RemoveAt(gridActions.SelectedRows[0].Index);
                gridActions.DataSource = null;
                gridActions.DataSource = ActionItem.ListItems;
                Global.HasPendingChanges = true;
            }
        }
    }
}
