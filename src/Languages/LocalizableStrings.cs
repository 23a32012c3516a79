namespace Lorvator.Languages
{
    /// <summary>
    /// Ids of rows in the strings table, cast to int for ReadCsv.GetStringID. NewApplication asks
    /// for 952 (its title), 954 (display name) and 955 (process name) by number.
    /// </summary>
    public enum LocalizableStrings
    {
        HOT_KEY_MANAGER_TITLE = 950,
        LIST_HOTKEYS_FOR = 951,
        NEW_TEMPLATE = 953,
        OK_TO_DELETE_TEMPLATE = 956
    }
}
