/*
 * Tests TemplateManager through a grid that Global.BuildDataGridView sets up. The template is
 * either the two-application XML below or the embedded default template, written to a temporary
 * file. The tests open it, switch, edit, remove and add mappings, then reopen the file to check
 * what was written. A TemplateManager built from the file alone is used only to read the result
 * back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Lorvator.ActionPoint.Tablet;
using Xunit;

namespace HotKeys_Manager.Tests
{
    /// <summary>
    /// Drives TemplateManager the way the windows do, with a grid built by Global.BuildDataGridView
    /// in a WinForms Form. One class, so the static Global.HasPendingChanges is not shared between
    /// tests running at once.
    /// </summary>
    public class TemplateManagerTests
    {
        /// <summary>
        /// Base64 image text for key 01 of the default mapping; the Save As test expects it to read
        /// back with a width of 1.
        /// </summary>
        const string Png = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=";
        static readonly Guid DefaultId = new Guid("11111111-1111-1111-1111-111111111111");
        static readonly Guid PaintId = new Guid("22222222-2222-2222-2222-222222222222");

        /// <summary>
        /// Paint comes first and the default second, so the default must be found by its Default
        /// attribute, not by position. Key 01 of the default is ReadOnly and has an image; key 02
        /// is Locked, inactive and has no image.
        /// </summary>
        const string TwoApplications = @"<LorvatorMapping><Applications>
<Application ID=""22222222-2222-2222-2222-222222222222""><AppInfo><FriendlyName>Paint</FriendlyName><ProcessName>paint.exe</ProcessName></AppInfo><Mappings>
<Map Key=""01"" SoftKey=""1""><Active>True</Active><ActionType>Key Strokes</ActionType><ActionName>Undo</ActionName><Action>^z</Action><Image></Image></Map>
</Mappings></Application>
<Application Default=""1"" ID=""11111111-1111-1111-1111-111111111111""><AppInfo><FriendlyName>Default</FriendlyName><ProcessName></ProcessName></AppInfo><Mappings>
<Map Key=""01"" SoftKey=""7"" ReadOnly=""True""><Active>True</Active><ActionType>Application</ActionType><ActionName>Key 1</ActionName><Action>calc.exe</Action><Image>" + Png + @"</Image></Map>
<Map Key=""02"" SoftKey=""8"" Locked=""True""><Active>False</Active><ActionType>None</ActionType><ActionName>Key 2</ActionName><Action></Action><Image></Image></Map>
</Mappings></Application>
</Applications></LorvatorMapping>";

        static DataGridView NewGrid()
        {
            DataGridView grid = new DataGridView { AutoGenerateColumns = false };
            new Form().Controls.Add(grid);
            Global.BuildDataGridView(grid);
            return grid;
        }

        static string NewTemplateFile(string content)
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, content);
            return file;
        }

        static object[] Cells(DataGridViewRow row)
        {
            // Columns 0, 3, 4 and 5 hold the key number, action name, action type display name and
            // action. For example, key 01 of the default reads "01", "Key 1", "Application",
            // "calc.exe".
            return new[] { row.Cells[0].Value, row.Cells[3].Value, row.Cells[4].Value, row.Cells[5].Value };
        }

        [Fact]
        public void OpensOnTheDefaultMappingAndSwitchesApplication()
        {
            DataGridView grid = NewGrid();
            TemplateManager manager = new TemplateManager(NewTemplateFile(TwoApplications), grid);

            // With no choice made, the manager opens on the mapping marked Default, even though it
            // is second in the file.
            Assert.Equal(DefaultId, manager.CurrentSelectedAppMap.ID);
            Assert.Equal(2, grid.Rows.Count);
            Assert.Equal(new object[] { "01", "Key 1", "Application", "calc.exe" }, Cells(grid.Rows[0]));

            manager.SetCurrentApplicationMapping(PaintId);
            Assert.Equal("Paint", manager.CurrentSelectedAppMap.FriendlyName);
            Assert.Equal(new object[] { "01", "Undo", "Key Strokes", "^z" }, Cells(grid.Rows.Cast<DataGridViewRow>().Single()));

            // Passing null selects the default mapping again, and the grid goes back to its two
            // keys.
            manager.SetCurrentApplicationMapping(null);
            Assert.Equal(DefaultId, manager.CurrentSelectedAppMap.ID);
            Assert.Equal(2, grid.Rows.Count);
        }

        [Fact]
        public void MissingTemplateFileThrows()
        {
            Assert.Throws<FileNotFoundException>(() => new TemplateManager(Path.Combine(Path.GetTempPath(), "missing.qmp"), NewGrid()));
        }

        [Fact]
        public void EditedKeyIsPendingUntilSavedAndReadBack()
        {
            string file = NewTemplateFile(TwoApplications);
            TemplateManager manager = new TemplateManager(file, NewGrid());
            // The flag is static, so it is cleared first to test only what UpdateActionItem does.
            Global.HasPendingChanges = false;

            // Key 99 is not in the default mapping, so nothing changes and the flag stays false.
            manager.UpdateActionItem("99", "Nothing", SoftkeyActions.File, "x");
            Assert.False(Global.HasPendingChanges);

            manager.UpdateActionItem("02", "Notes", SoftkeyActions.File, "/home/notes.txt");
            Assert.True(Global.HasPendingChanges);
            // Saving to the current mapping's Filename writes the opened file in place and clears
            // the flag.
            manager.SaveTemplateFile(manager.CurrentSelectedAppMap.Filename);
            Assert.False(Global.HasPendingChanges);

            // GetActionItem looks in the current mapping, which for a freshly opened file is the
            // default.
            ActionItem key = new TemplateManager(file).GetActionItem("02");
            Assert.Equal(new object[] { "Notes", SoftkeyActions.File, "/home/notes.txt" }, new object[] { key.ActionName, key.ActionType, key.Action });
        }

        [Fact]
        public void ListOfActionsIsSavedAndReadBack()
        {
            string file = NewTemplateFile(TwoApplications);
            TemplateManager manager = new TemplateManager(file, NewGrid());
            // The key becomes a list first. Items are then added straight to its ListItems, and
            // the save writes them out as Actions/Action elements.
            manager.UpdateActionItem("01", "Key 1", SoftkeyActions.ListOfActions, string.Empty);
            manager.GetActionItem("01").ListItems.Add(new ActionItem { ActionName = "Open", ActionType = SoftkeyActions.Application, Action = "calc.exe" });
            manager.GetActionItem("01").ListItems.Add(new ActionItem { ActionName = "Type", ActionType = SoftkeyActions.KeyStrokes, Action = "1+1=" });
            manager.SaveTemplateFile(file);

            List<ActionItem> items = new TemplateManager(file).GetActionItem("01").ListItems;
            // ActionType prints as the enum name, e.g. KeyStrokes, so this checks that each item
            // keeps its type through the file.
            Assert.Equal(new[] { "Open|Application|calc.exe", "Type|KeyStrokes|1+1=" },
                items.Select(item => item.ActionName + "|" + item.ActionType + "|" + item.Action));
        }

        [Fact]
        public void RemovedApplicationIsLeftOutOfTheFile()
        {
            string file = NewTemplateFile(TwoApplications);
            TemplateManager manager = new TemplateManager(file, NewGrid());
            // Removal writes the file at once: the manager below reads it without any save call.
            manager.RemoveApplicationMapping(PaintId);

            Assert.Equal(new Guid?[] { DefaultId }, new TemplateManager(file).ApplicationMappings.Select(map => map.ID));
        }

        [Fact]
        public void SaveAsKeepsEveryAttributeAndDuplicateKeyIsRefused()
        {
            TemplateManager manager = new TemplateManager(NewTemplateFile(TwoApplications), NewGrid());
            // Key 02 already exists in the current mapping, so AddActionItem throws a plain
            // Exception and the key count stays at 2.
            Assert.Throws<Exception>(() => manager.AddActionItem(new ActionItem { KeyNumber = "02" }));
            Assert.Equal(2, manager.CurrentSelectedAppMap.ActionItems.Count);

            string copy = Path.GetTempFileName();
            manager.SaveTemplateFile(copy);
            TemplateManager reread = new TemplateManager(copy);
            ApplicationMapping defaultMapping = reread.ApplicationMappings[1];
            ApplicationMapping paint = reread.ApplicationMappings[0];
            Assert.Equal(new object[] { true, DefaultId, false, PaintId, "paint.exe" },
                new object[] { defaultMapping.IsDefault, defaultMapping.ID, paint.IsDefault, paint.ID, paint.ProcessName });
            ActionItem readOnly = defaultMapping.ActionItems[0];
            ActionItem locked = defaultMapping.ActionItems[1];
            Assert.Equal(new object[] { true, false, 7, true, 1 }, new object[] { readOnly.ReadOnly, readOnly.Locked, readOnly.SoftKeyNumber, readOnly.Active, readOnly.Image.Width });
            // Attributes that were absent read back as false, and the empty Image stays null.
            Assert.Equal(new object[] { false, true, 8, false, null }, new object[] { locked.ReadOnly, locked.Locked, locked.SoftKeyNumber, locked.Active, locked.Image });
        }

        [Fact]
        public void EveryActionTypeIsFoundByDisplayNameAndByEnumName()
        {
            foreach (SoftkeyActions type in Enum.GetValues(typeof(SoftkeyActions)))
            {
                // Each type must come back from both spellings, for example "Game Pad Button" and
                // GamePadButton.
                Assert.Equal(type, TabletProcessing.GetActionTypeFromFriendlyName(TabletProcessing.GetActionTypeFriendlyName(type)));
                Assert.Equal(type, TabletProcessing.GetActionTypeFromFriendlyName(type.ToString()));
            }
        }

        /// <summary>
        /// Writes the embedded template out as Window1.SetupFileStore does on first start.
        /// </summary>
        static string FirstStartFile()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(new MemoryStream(Properties.Resources.Default));
            string file = Path.GetTempFileName();
            doc.Save(file);
            return file;
        }

        [Fact]
        public void FirstStartShowsTheEmbeddedTemplatesThirtyKeys()
        {
            DataGridView grid = NewGrid();
            TemplateManager manager = new TemplateManager(FirstStartFile(), grid);

            Assert.True(manager.CurrentSelectedAppMap.IsDefault);
            // The embedded template's default mapping has defaultNumberOfMaps keys, thirty by the
            // grid's row count, and every key has an image.
            Assert.Equal(TemplateManager.defaultNumberOfMaps, manager.CurrentSelectedAppMap.ActionItems.Count);
            Assert.All(manager.CurrentSelectedAppMap.ActionItems, key => Assert.NotNull(key.Image));
            Assert.Equal(30, grid.Rows.Count);
        }

        [Fact]
        public void NewApplicationCopiesTheTemplatesKeyLayout()
        {
            string file = FirstStartFile();
            TemplateManager manager = new TemplateManager(file, NewGrid());
            // The process name is the file name of the given path, paint.exe, and the new mapping
            // becomes the current one.
            manager.CreateNewApplicationMapping("Paint", "/opt/paint/paint.exe");

            ApplicationMapping created = manager.CurrentSelectedAppMap;
            Assert.Equal(new object[] { "Paint", "paint.exe", false }, new object[] { created.FriendlyName, created.ProcessName, created.IsDefault });
            Assert.NotEqual(manager.ApplicationMappings[0].ID, created.ID);
            // Keys are numbered 01 to 30 with two digits, copying the template's layout. Each key
            // defers to the default, with the Normal type and the action "(Uses Default)".
            Assert.Equal(Enumerable.Range(1, 30).Select(i => i.ToString("00")), created.ActionItems.Select(key => key.KeyNumber));
            Assert.All(created.ActionItems, key =>
            {
                Assert.Equal("(Uses Default)", key.Action);
                Assert.Equal(SoftkeyActions.Normal, key.ActionType);
                Assert.NotNull(key.Image);
            });

            // Creating the mapping writes the file: a new manager finds it by ID with its thirty
            // keys.
            ApplicationMapping reread = new TemplateManager(file).ApplicationMappings.Single(map => map.ID == created.ID);
            Assert.Equal(30, reread.ActionItems.Count);
        }
    }
}
