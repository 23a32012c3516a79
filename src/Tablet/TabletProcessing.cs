/*
 * Converts SoftkeyActions values to and from their display names. The enum value indexes a table
 * of English names, and the localized name is that English text looked up in the shared strings
 * table. Reading back accepts either the English name or the enum's own name.
 */
using System;
using Lorvator.Languages;

namespace Lorvator.ActionPoint.Tablet
{
    public static class TabletProcessing
    {
        /// <summary>
        /// English display names, in the declaration order of SoftkeyActions.
        /// </summary>
        private static readonly string[] actionTypeFriendlyNames = new string[]
        {
            "None", "Normal", "Application", "File", "Command", "Key Strokes", "Game Pad Button",
            "Game Pad Button Toggle", "Game Pad Thumb Axis X Positive", "Game Pad Thumb Axis X Negative",
            "Game Pad Thumb Axis Y Positive", "Game Pad Thumb Axis Y Negative", "List of Actions",
            "Lorvator Action", "Convert Current Page To Slide"
        };

        public static string GetActionTypeFriendlyName(SoftkeyActions actionType)
        {
            // The table is indexed by the enum's int value, so a value added to SoftkeyActions
            // needs its name at the same position.
            return actionTypeFriendlyNames[(int)actionType];
        }

        public static string GetLocalizedActionTypeFriendlyName(SoftkeyActions actionType)
        {
            return ReadCsv.SharedLocalizer[GetActionTypeFriendlyName(actionType)];
        }

        /// <summary>
        /// Takes a display name or the enum's own name, which SaveTemplateFile writes.
        /// </summary>
        public static SoftkeyActions GetActionTypeFromFriendlyName(string friendlyName)
        {
            int index = Array.IndexOf(actionTypeFriendlyNames, friendlyName);
            // A name found in the table gives its position: "Key Strokes" gives 5, which is
            // KeyStrokes. Any other name goes to Enum.Parse, which throws ArgumentException for an
            // unknown name.
            return index >= 0 ? (SoftkeyActions)index : (SoftkeyActions)Enum.Parse(typeof(SoftkeyActions), friendlyName);
        }

        public static string GetActionFriendlyName(LorvatorActions action)
        {
            return action.ToString();
        }
    }
}
