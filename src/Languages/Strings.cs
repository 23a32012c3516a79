/*
 * Holds the ids and English keys that the windows pass to ReadCsv. The int constants go to
 * GetStringID, which matches a row by its first column. The string constants go to the indexer,
 * which matches the second column and gives the key back unchanged when no row holds it.
 */
namespace Lorvator.Languages
{
    /// <summary>
    /// Rows of the strings table: an int is the id that ReadCsv.GetStringID takes, a string is the
    /// English text that the ReadCsv indexer takes.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// LocalizationTests reads every int constant here by reflection and requires the shipped
        /// table to give each one a non-empty text, so a new id needs a row as well.
        /// </summary>
        public const int hot_key_manager_key = 960;
        public const int hot_key_manager_icon = 961;
        public const int hot_key_manager_key_item_name = 962;
        public const int hot_key_manager_key_item_type = 963;
        public const int hot_key_manager_key_item_action = 964;
        public const int hot_key_manager_action_hints_0 = 970;
        public const int hot_key_manager_action_hints_1 = 971;
        public const int hot_key_manager_action_hints_2 = 972;
        public const int hot_key_manager_action_hints_4 = 974;
        public const int hot_key_manager_action_hints_5 = 975;
        public const int hot_key_manager_action_hints_6 = 976;
        public const int hot_key_manager_action_hint_list_of_actions = 977;
        public const int Action_Screens_Confirmation_Button_Cancel = 980;

        /// <summary>
        /// Several keys share one text: OK, Cancel, Browse and Edit each appear twice. The indexer
        /// matches by text, so both constants of a pair read the same row.
        /// </summary>
        public const string MacrosGallery__Browse = "Browse";
        public const string MacrosGallery__OK = "OK";
        public const string MacrosGallery__Cancel = "Cancel";
        public const string BookmarkBrowser__Add = "Add";
        public const string GenericMessageBoxStrings_Delete = "Delete";
        public const string LayoutBrowser__Edit = "Edit";

        public static class Action
        {
            public const string OK = "OK";
            public const string CANCEL = "Cancel";
            public const string EDIT = "Edit";
            public const string REMOVE = "Remove";
            public const string IMPORT = "Import";
            public const string SAVE_AS = "Save As";
            public const string Browse = "Browse";
        }

        public static class Warning
        {
            public const string WARNING = "Warning";
        }
    }
}
