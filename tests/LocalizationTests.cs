/*
 * Tests ReadCsv. One test writes a small table to a temporary file and reads it under the French
 * and German UI cultures. The other checks that the shipped Strings.csv answers every id and every
 * English key the program uses. The first test changes the thread's UI culture and restores it in
 * finally, so later tests run in the culture they started with.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Lorvator.ActionPoint.Tablet;
using Lorvator.Languages;
using Xunit;

namespace HotKeys_Manager.Tests
{
    public class LocalizationTests
    {
        [Fact]
        public void TableIsReadInTheUiCulturesLanguageElseInEnglish()
        {
            string file = Path.GetTempFileName();
            // The last row has quoted fields with commas inside; the asserts check that
            // TextFieldParser keeps each one as a single field.
            File.WriteAllText(file, "id,en,fr\n962,Name,Nom\n1,Save As,Enregistrer sous\n2,\"Remove, then save\",\"Retirer, puis enregistrer\"\n");
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("fr-FR");
                ReadCsv french = new ReadCsv(file);
                Assert.Equal("Nom", french.GetStringID(Strings.hot_key_manager_key_item_name));
                Assert.Equal("Enregistrer sous", french[Strings.Action.SAVE_AS]);
                Assert.Equal("Retirer, puis enregistrer", french["Remove, then save"]);
                Assert.Equal("Save As", french.GetEnglish("Enregistrer sous"));
                // A text the table lacks passes through both lookups unchanged.
                Assert.Equal("My key", french["My key"]);
                Assert.Equal("My key", french.GetEnglish("My key"));

                // The header has no "de" column, so IndexOf gives -1 and column stays 1, which is
                // the English text.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
                Assert.Equal("Name", new ReadCsv(file).GetStringID(Strings.hot_key_manager_key_item_name));
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = culture;
                File.Delete(file);
            }
        }

        [Fact]
        public void ShippedTableAnswersEveryIdAndKeyTheCodeAsks()
        {
            // The test culture must have no column of its own, so the texts read below are the
            // English ones.
            Assert.True(ReadCsv.IsEnglish);
            FieldInfo[] constants = typeof(Strings).GetFields()
                .Concat(typeof(Strings.Action).GetFields()).Concat(typeof(Strings.Warning).GetFields()).ToArray();
            int[] ids = constants.Where(field => field.FieldType == typeof(int)).Select(field => (int)field.GetValue(null))
                .Concat(Enum.GetValues(typeof(LocalizableStrings)).Cast<int>()).Concat(new[] { 952, 954, 955 }).ToArray();
            foreach (int id in ids)
            {
                Assert.False(string.IsNullOrEmpty(ReadCsv.SharedLocalizer.GetStringID(id)), id.ToString());
            }

            string[] rows = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Strings.csv"));
            string[] keys = constants.Where(field => field.FieldType == typeof(string)).Select(field => (string)field.GetValue(null))
                .Concat(Enum.GetValues(typeof(SoftkeyActions)).Cast<SoftkeyActions>().Select(TabletProcessing.GetActionTypeFriendlyName)).ToArray();
            foreach (string key in keys)
            {
                // Rows are checked as raw lines, so each key must be the last field of some row
                // and be written unquoted.
                Assert.Contains(rows, row => row.EndsWith("," + key));
            }
        }
    }
}
