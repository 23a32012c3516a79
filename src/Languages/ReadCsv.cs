using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.VisualBasic.FileIO;

namespace Lorvator.Languages
{
    /// <summary>
    /// Reads the strings table, a CSV file: a header naming the language columns ("id", "en",
    /// then a two-letter language code a column), and a row a string: its id, its English text and
    /// its text in each further language. The table is read in the current UI culture's language
    /// where it has a column for it, else in English.
    /// </summary>
    public class ReadCsv
    {
        private static ReadCsv sharedLocalizer;
        private readonly List<string[]> rows = new List<string[]>();
        private readonly int column = 1;

        /// <summary>
        /// The table Strings.csv in the program's folder, read once.
        /// </summary>
        public static ReadCsv SharedLocalizer
        {
            get
            {
                if (sharedLocalizer == null)
                {
                    sharedLocalizer = new ReadCsv(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Strings.csv"));
                }
                return sharedLocalizer;
            }
        }

        public static bool IsEnglish
        {
            get { return SharedLocalizer.column == 1; }
        }

        public ReadCsv(string file)
        {
            using (TextFieldParser parser = new TextFieldParser(file))
            {
                parser.SetDelimiters(",");
                int found = Array.IndexOf(parser.ReadFields(), CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
                if (found > 1)
                {
                    column = found;
                }
                while (!parser.EndOfData)
                {
                    rows.Add(parser.ReadFields());
                }
            }
        }

        public string GetStringID(int id)
        {
            return rows.Find(row => row[0] == id.ToString(CultureInfo.InvariantCulture))[column];
        }

        /// <summary>
        /// The text of the row whose English text is given; a text the table does not hold comes
        /// back as it was given.
        /// </summary>
        public string this[string english]
        {
            get
            {
                string[] found = rows.Find(row => row[1] == english);
                return found == null ? english : found[column];
            }
        }

        /// <summary>
        /// The English text of the row whose text in the current language is given; a text the
        /// table does not hold comes back as it was given.
        /// </summary>
        public string GetEnglish(string text)
        {
            string[] found = rows.Find(row => row[column] == text);
            return found == null ? text : found[1];
        }
    }
}
