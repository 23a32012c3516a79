/*
 * Builds the shared column layout for the hot key data grids and holds two static values shared
 * across the windows. BuildDataGridView adds six bound columns in a fixed order: key number, icon,
 * a hidden active flag, item name, item type and action. Other code reads cells by position.
 * HotKeyEditor uses indexes 0, 3, 4 and 5, and ListOfActions removes the first two columns, so
 * this column order is a contract. HasPendingChanges is set by ListOfActions whenever a confirmed
 * edit or a delete changes a list.
 */
using System;
using System.Windows.Forms;
using Lorvator.ActionPoint.Tablet;
using Lorvator.Languages;

namespace HotKeys_Manager
{
    public class Global
    {
        #region Static

        /// <summary>
        /// Set to true by ListOfActions after an editor returns true or a row is deleted.
        /// </summary>
        public static bool HasPendingChanges;
        public static string CurrentLoadedTemplate;

        /// <summary>
        /// Each column binds through DataPropertyName to the property of that name on the bound
        /// items. The grid passed in should have AutoGenerateColumns turned off, as ListOfActions
        /// does before calling.
        /// </summary>
        public static void BuildDataGridView(DataGridView datagrid)
        {
            //add columns
            DataGridViewTextBoxColumn boxNumber = new DataGridViewTextBoxColumn
            {
                HeaderText = string.Format("{0} #", ReadCsv.SharedLocalizer.GetStringID(Strings.hot_key_manager_key)),
                ReadOnly = true,
                ValueType = typeof(string),
                DataPropertyName = "KeyNumber"
            };

            // Both the header and the cell template are centered. The template's style carries
            // over to each cell the grid creates for this column.
            boxNumber.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            boxNumber.CellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;

            datagrid.Columns.Add(boxNumber);

            DataGridViewImageColumn boxIcon = new DataGridViewImageColumn()
            {
                HeaderText = ReadCsv.SharedLocalizer.GetStringID(Strings.hot_key_manager_icon),
                DataPropertyName = "Image"
            };

            boxIcon.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            boxIcon.CellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;

            datagrid.Columns.Add(boxIcon);


            // Binds the Active flag but stays hidden. It still takes position 2, which is why the
            // name, type and action columns sit at 3, 4 and 5.
            DataGridViewCheckBoxColumn boxActive = new DataGridViewCheckBoxColumn()
            {
                HeaderText = "Active",
                ValueType = typeof(bool),
                DataPropertyName = "Active"
            };

            boxActive.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            boxActive.CellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            boxActive.Visible = false;

            datagrid.Columns.Add(boxActive);



            DataGridViewTextBoxColumn boxItemName = new DataGridViewTextBoxColumn()
            {
                HeaderText = ReadCsv.SharedLocalizer.GetStringID(Strings.hot_key_manager_key_item_name),
                ReadOnly = true,
                ValueType = typeof(string),
                DataPropertyName = "LocalizedActionName"
            };

            boxItemName.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            boxItemName.CellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;

            datagrid.Columns.Add(boxItemName);

            // Shows the type's friendly name. HotKeyEditor.SetActionType compares this cell's text
            // with the combo items' localized names, so both must produce the same string for a
            // match.
            DataGridViewTextBoxColumn boxItemType = new DataGridViewTextBoxColumn()
            {
                HeaderText = ReadCsv.SharedLocalizer.GetStringID(Strings.hot_key_manager_key_item_type),
                ReadOnly = true,
                ValueType = typeof(string),
                DataPropertyName = "ActionTypeFriendlyName"
            };

            boxItemType.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            boxItemType.CellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;

            datagrid.Columns.Add(boxItemType);

            // The action text at position 5 is what HotKeyEditor loads into its action text box in
            // HotKeyItem mode.
            DataGridViewTextBoxColumn boxActionItem = new DataGridViewTextBoxColumn()
            {
                HeaderText = ReadCsv.SharedLocalizer.GetStringID(Strings.hot_key_manager_key_item_action),
                ReadOnly = true,
                ValueType = typeof(string),
                DataPropertyName = "Action"
            };

            boxActionItem.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            boxActionItem.CellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;

            datagrid.Columns.Add(boxActionItem);


            // Whole-row, single selection lets callers take SelectedRows[0] as the one row to edit
            // or delete.
            datagrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            datagrid.MultiSelect = false;



        }
        #endregion Static
    }
}
