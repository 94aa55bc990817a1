/*
 * Builds wizard definition XML in code, writes it to a fresh temporary file and loads it through
 * CTurboDataSet.readXml and CTWizardDataModel.loadFromDataset. The tests then check the model that
 * comes out: which class each table becomes, the main values, the links, the typed entry values,
 * how conditions are evaluated and how texts are resolved. Every load writes its own file and
 * builds its own model, so a test that changes a choice's current value or the links cannot affect
 * another test.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using IXRIRIO.BaseLayoutEngine;
using IXRIRIO.BaseLayoutEngine.DataModel;
using IXRIRIO.TurboDataSet;
using IXRIRIO.TWizard.DataModel;
using Xunit;

namespace IXRIRIO.TWizard.Tests
{
    /// <summary>
    /// Loads definitions as CTWizardManager.setFile does: CTurboDataSet.readXml, then
    /// CTWizardDataModel.loadFromDataset.
    /// </summary>
    public class CTWizardDataModelTests
    {
        #region Definitions

        /// <summary>
        /// The rows of one table: a_strColumns and each row separate their cells with '|'.
        /// </summary>
        private static string table(string a_strName, string a_strColumns, params string[] a_rows)
        {
            // Cells are matched to columns by position, so a row's cells must follow the order of
            // a_strColumns.
            string[] columns = a_strColumns.Split('|');
            StringBuilder xml = new StringBuilder();
            foreach (string row in a_rows)
            {
                string[] cells = row.Split('|');
                xml.Append("<" + a_strName + ">");
                for (int i = 0; i < columns.Length; i++)
                    xml.Append("<" + columns[i] + ">" + System.Security.SecurityElement.Escape(i < cells.Length ? cells[i] : "") + "</" + columns[i] + ">");
                xml.Append("</" + a_strName + ">\n");
            }
            return xml.ToString();
        }

        private static string mainTable()
        {
            // Values that start with $ name keys of the _LANGUAGE table. The first test shows that
            // $strTitle reads "Setup" in en and "Einrichtung" in de, while Order, Width and Height
            // stay strings.
            return table("_MAIN", "Type|Value", "ToolBarIcon|tb.png", "ToolBarName|Wizards", "Icon|icon.png",
                "CommandName|Setup", "Order|3", "Width|600", "Height|400", "ToolBarTitle|$strToolBar", "ToolTip|Tip",
                "Title|$strTitle", "StartPage|Start");
        }

        private const string c_strPageColumns = "ID|Type|Value|Condition";

        /// <summary>
        /// Start has two NextPage rows: one to Dir under the condition Choice == 2, and one to
        /// Missing, which names no table. _LINKS holds Temp twice so the tests can see which of the
        /// two wins. Dir reaches its tree node through the symbolic name &amp;Node. Choice marks
        /// its second element as the default, and the Panel text holds the {Choice} placeholder.
        /// </summary>
        private static readonly string s_strDefinition =
            mainTable() +
            table("_LANGUAGE", "ID|en|de", "strTitle|Setup|Einrichtung", "strToolBar|Wizard|Assistent", "strHello|Hello {Choice}|Hallo {Choice}") +
            table("_LINKS", "ID|Link", "Temp|&12", "Node|&T5", "Temp|&13") +
            table("Start", c_strPageColumns, "0|Class|CUserPage", "1|TitleText|$$$strTitle", "2|NextPage|Dir|Choice == 2",
                "3|NextPage|Missing", "4|PrevPage|True", "5|PageID|10", "6|AutoNext|FirstTime", "7|Choice|Choice",
                "8|Panel|Panel", "9|WaitAnimation|500") +
            table("Dir", c_strPageColumns, "0|Class|CDirPage", "1|DirTreeID|&Node", "2|NextPage|Online") +
            table("Online", c_strPageColumns, "0|Class|COnlinePage", "1|Online|True", "2|NextPage|Level") +
            table("Level", c_strPageColumns, "0|Class|CUserLevelPage", "1|UserLevel|2", "2|NextPage|Reset") +
            table("Reset", c_strPageColumns, "0|Class|CResetLayoutPage") +
            table("Choice", "ID|ElementType|ElementValue|Default", "1|Text|A|False", "2|Text|B|True") +
            table("Panel", "ID|ElementType|ElementValue", "1|Text|$strHello");

        /// <summary>
        /// The GUID keeps the file names of different loads apart. The tables are wrapped in one
        /// root element so that readXml turns each repeated element name into a table of rows.
        /// </summary>
        private static string writeFile(string a_strTables)
        {
            string strFile = Path.Combine(Path.GetTempPath(), "TWizardTest" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(strFile, "<TWizard>\n" + a_strTables + "</TWizard>\n");
            return strFile;
        }

        private static CTWizardDataModel loadFile(string a_strFile)
        {
            CTurboDataSet dataset = new CTurboDataSet();
            dataset.readXml(a_strFile);
            CTWizardDataModel dataModel = new CTWizardDataModel();
            dataModel.loadFromDataset(dataset, "Family");
            return dataModel;
        }

        private static CTWizardDataModel load(string a_strTables)
        {
            return loadFile(writeFile(a_strTables));
        }

        private static string describe(CLayoutTable a_table)
        {
            // Lists the class, the name and every entry's id, type, raw value and condition in
            // order, so two tables describe equal only if their entries match one for one.
            return a_table.GetType().Name + " " + a_table.name + ": " + string.Join("; ", a_table.layoutEntries.Select(entry =>
                entry.id + "|" + entry.layoutEntryType + "|" + entry.Value.rawValue + "|" + entry.condition));
        }

        /// <summary>
        /// Gives names the values CTWizardWindow gives them: a choice table's name its current
        /// value, and the &amp;%...% names fixed values here.
        /// </summary>
        private class CLinkResolver : ILinkResolver
        {
            /// <summary>
            /// Must be set before use, because every name outside the switch is looked up in this
            /// model.
            /// </summary>
            public CTWizardDataModel dataModel;

            public object getCurrentValueAsObject(string a_strVarName, object a_lastPropertyValue)
            {
                switch (a_strVarName)
                {
                    case "&%UserLevel%": return 2;
                    case "&%UserLevelName%": return "Expert";
                    case "&%OnlineMode%": return true;
                    // A bare 0.0, which the condition "&12.value" is expected to read as false.
                    case "&12.value": return 0.0;
                }
                // Any other name is taken to be a choice table, and its current value is returned.
                // The conditions used here name no other kind of table.
                return ((CChoiceTable)dataModel.getLayoutTableFromName(a_strVarName)).currentValue;
            }
        }

        #endregion

        #region Loading

        [Fact]
        public void loadsEveryTableIntoItsClassWithMainValuesAndLinks()
        {
            CTWizardDataModel dataModel = load(s_strDefinition);

            // Only the page, choice and panel tables appear, in the order of the file. _MAIN,
            // _LANGUAGE and _LINKS are not among the layout tables.
            Assert.Equal(new[] { typeof(CUserPageTable), typeof(CDirPageTable), typeof(COnlinePageTable), typeof(CUserLevelPageTable),
                typeof(CResetLayoutPageTable), typeof(CChoiceTable), typeof(CTWizardPanelTable) },
                dataModel.layoutTables.Select(layoutTable => layoutTable.GetType()));
            Assert.Equal("3", dataModel.mainTable.order);
            Assert.Equal("600", dataModel.mainTable.width);
            Assert.Equal("400", dataModel.mainTable.height);
            Assert.Equal("Setup", dataModel.mainTable.commandName);
            // The start page link resolves to the same object as the page found by name.
            Assert.Same(dataModel.getPageFromName("Start"), dataModel.mainTable.startPage.link);
            dataModel.rm.setLanguage("en");
            // title is read again after each setLanguage call, with no reload, and gives the text
            // of the current language. A plain value such as "Tip" comes back unchanged.
            Assert.Equal("Setup", dataModel.mainTable.title.ToString());
            dataModel.rm.setLanguage("de");
            Assert.Equal("Einrichtung", dataModel.mainTable.title.ToString());
            Assert.Equal("Tip", dataModel.mainTable.toolTip.ToString());
            // Both Temp rows are kept in the list, in file order.
            Assert.Equal(new[] { "Temp=&12", "Node=&T5", "Temp=&13" }, dataModel.linksTable.links.Select(link => link.symbolicName + "=" + link.link.rawLink));
        }

        [Fact]
        public void savedAndReloadedDefinitionGivesTheSameTables()
        {
            CTWizardDataModel dataModel = load(s_strDefinition);
            CTurboDataSet saved = new CTurboDataSet();
            dataModel.saveToDataset(saved);
            // Writing no tables here only reserves a fresh path. writeXml then replaces the file's
            // content with the saved set.
            string strFile = writeFile("");
            saved.writeXml(strFile);
            CTWizardDataModel reloaded = loadFile(strFile);

            Assert.Equal(dataModel.layoutTables.Select(describe), reloaded.layoutTables.Select(describe));
            // For every saved table that is a page, the Class row is written once, not once more
            // beside its entries.
            foreach (CTurboDataTable savedTable in saved.tables.Where(savedTable => dataModel.getPageFromName(savedTable.name) != null))
                Assert.Equal(1, Enumerable.Range(0, savedTable.rowCount).Count(i => savedTable.getItem("Type", i) == "Class"));
            Assert.Equal(2, ((CChoiceTable)reloaded.getLayoutTableFromName("Choice")).defaultValue);
            Assert.Equal(3, reloaded.linksTable.links.Count);
            Assert.Equal("Start", reloaded.mainTable.startPage.link.name);
            reloaded.rm.setLanguage("de");
            Assert.Equal("Einrichtung", reloaded.mainTable.title.ToString());
        }

        [Theory]
        [InlineData(false, "", "Missing _MAIN Table!")]
        [InlineData(true, "<X><ID>0</ID><Type>Class</Type><Value>CFooPage</Value></X>", "Unknown Class Type:CFooPage in PageTable:X")]
        [InlineData(true, "<_LINKS><Link>&amp;12</Link></_LINKS>", "Missing ID Column in _LINKS Table!")]
        [InlineData(true, "<_LINKS><ID>Temp</ID></_LINKS>", "Missing Link Column in _LINKS Table!")]
        public void faultyDefinitionsAreRefused(bool a_bWithMain, string a_strTables, string a_strMessage)
        {
            // A Start page is added in every case, so the only fault in each definition is the one
            // the case adds. The inline XML is passed as it is rather than through table(), so it
            // escapes & itself.
            string strTables = (a_bWithMain ? mainTable() : "") + a_strTables + table("Start", c_strPageColumns, "0|Class|CUserPage");

            // ThrowsAny accepts any exception type. Only the exact message is checked.
            Exception ex = Assert.ThrowsAny<Exception>(() => load(strTables));
            Assert.Equal(a_strMessage, ex.Message);
        }

        #endregion

        #region Rules

        [Fact]
        public void nextPageToAnUnknownPageGivesANullLink()
        {
            CTWizardDataModel dataModel = load(s_strDefinition);
            CLayoutTableEntry[] nextPages = dataModel.getPageFromName("Start").layoutEntries
                .Where(entry => entry.layoutEntryType == CTWizardLayoutEntryType.NextPage).ToArray();

            // The NextPage entries keep file order: the first one resolves to the Dir page.
            Assert.Same(dataModel.getPageFromName("Dir"), ((CPageTableLink)nextPages[0].Value.entryValue).link);
            // The second one, to Missing, gives a null link instead of making the load throw.
            Assert.Null(((CPageTableLink)nextPages[1].Value.entryValue).link);
        }

        [Fact]
        public void choiceStartsAtItsDefault()
        {
            CChoiceTable choice = (CChoiceTable)load(s_strDefinition).getLayoutTableFromName("Choice");

            // The Default column is True on the row with ID 2, so both the default and the
            // starting current value are 2.
            Assert.Equal(2, choice.defaultValue);
            Assert.Equal(2, choice.currentValue);
        }

        [Fact]
        public void firstOfEqualLinkNamesWinsARenamedLinkIsFoundAndAClearedOneIsLetGo()
        {
            CTWizardDataModel dataModel = load(s_strDefinition);
            int nChanges = 0;
            dataModel.modelChangedEvent += delegate { nChanges++; };

            // Of the two Temp rows, the dictionary gives the first one, &12.
            Assert.Equal("&12", dataModel.linksTable.linksDict["Temp"].link.rawLink);
            // Renaming the third entry, &13, makes it findable as Other and leaves Temp on &12.
            // The rename raises modelChangedEvent once.
            dataModel.linksTable.links[2].symbolicName = "Other";
            Assert.Equal("&13", dataModel.linksTable.linksDict["Other"].link.rawLink);
            Assert.Equal("&12", dataModel.linksTable.linksDict["Temp"].link.rawLink);
            Assert.Equal(1, nChanges);

            CLinksTableEntry cleared = dataModel.linksTable.links[0];
            // Clearing the list and then renaming the removed entry raise one more event between
            // them, not two, so the count goes from 1 to 2.
            dataModel.linksTable.links.Clear();
            cleared.symbolicName = "Gone";
            Assert.Equal(2, nChanges);
        }

        [Fact]
        public void entryValuesComeTyped()
        {
            CTWizardDataModel dataModel = load(s_strDefinition);
            dataModel.rm.setLanguage("en");
            CPageTable start = dataModel.getPageFromName("Start");
            Func<CLayoutEntryType, object> value = type => start.getLayoutEntryByType(type).Value.entryValue;

            // Each raw string comes back as its own type. "True" becomes a bool, "10" and "500"
            // become ints, and "FirstTime" becomes a NextMode. The Choice entry gives the choice
            // table itself, while the Panel entry keeps the name "Panel" as a string.
            Assert.Equal(true, value(CTWizardLayoutEntryType.PrevPage));
            Assert.Equal(10, value(CTWizardLayoutEntryType.PageID));
            Assert.Equal(500, value(CTWizardLayoutEntryType.WaitAnimation));
            Assert.Equal("Setup", ((CLString)value(CTWizardLayoutEntryType.TitleText)).ToString());
            Assert.Equal(NextMode.FirstTime, value(CTWizardLayoutEntryType.AutoNext));
            Assert.Same(dataModel.getLayoutTableFromName("Choice"), value(CTWizardLayoutEntryType.Choice));
            Assert.Equal("Panel", value(CLayoutEntryType.Panel));
            Assert.Equal(2, dataModel.getPageFromName("Level").getLayoutEntryByType(CTWizardLayoutEntryType.UserLevel).Value.entryValue);
            Assert.Equal(true, dataModel.getPageFromName("Online").getLayoutEntryByType(CTWizardLayoutEntryType.Online).Value.entryValue);
            // Asking for a type that the page has no row for gives false rather than an entry.
            Assert.False(start.containsLayoutEntry(CTWizardLayoutEntryType.MediaPlayer));
        }

        /// <summary>
        /// Choice is 2 here and &amp;%UserLevel% is 2. The expected results show that &amp;&amp;
        /// binds tighter than ||. "Choice == 2 || Choice == 1 &amp;&amp; Choice == 3" reads as true
        /// || (false &amp;&amp; false), which is true; read left to right it would be (true ||
        /// false) &amp;&amp; false, which is false. Text literals use single quotes, and 2 &lt; 2.5
        /// compares as numbers.
        /// </summary>
        [Theory]
        [InlineData("", true)]
        [InlineData("Choice == 2", true)]
        [InlineData("Choice != 2", false)]
        [InlineData("Choice == 2 || Choice == 1 && Choice == 3", true)]
        [InlineData("Choice == 1 && Choice == 2 || Choice >= 3", false)]
        [InlineData("&%UserLevel% <= 1 || &%UserLevel% > 1 && &%UserLevelName% == 'Expert'", true)]
        [InlineData("&%OnlineMode%", true)]
        [InlineData("&12.value", false)]
        [InlineData("&%UserLevel% < 2.5 && true", true)]
        public void conditionsFollowTheirGrammar(string a_strCondition, bool a_bResult)
        {
            CTWizardDataModel dataModel = load(s_strDefinition);
            CConditionEvaluator condition = new CConditionEvaluator(a_strCondition, new CLinkResolver() { dataModel = dataModel });

            condition.updateResult();
            Assert.Equal(a_bResult, condition.currentValue);
            // Only the empty condition is constant in this set, because every other condition
            // reads a name.
            Assert.Equal(a_strCondition == "", condition.isConst);
        }

        [Fact]
        public void conditionsAreEvaluatedWhenUpdatedAndMalformedOnesRefused()
        {
            CTWizardDataModel dataModel = load(s_strDefinition);
            CConditionEvaluator condition = new CConditionEvaluator("Choice == 1", new CLinkResolver() { dataModel = dataModel });
            ((CChoiceTable)dataModel.getLayoutTableFromName("Choice")).currentValue = 1;

            // The value set after construction is read by updateResult, so the result follows the
            // value current at update time.
            condition.updateResult();
            Assert.True(condition.currentValue);
            // A condition without names is constant, and no resolver is needed for it.
            Assert.True(new CConditionEvaluator("1 < 2", null).isConst);
            // Malformed text is refused in the constructor, before any resolver is used.
            Assert.Throws<ArgumentException>(() => new CConditionEvaluator("Choice ==", null));
            Assert.Throws<ArgumentException>(() => new CConditionEvaluator("Choice 2", null));
            Assert.Throws<ArgumentException>(() => new CConditionEvaluator("Choice == 2 &&", null));
        }

        [Fact]
        public void textsReadLanguageKeysAndValues()
        {
            CTWizardDataModel dataModel = load(s_strDefinition);
            CBaseValueResolver valueResolver = new CBaseValueResolver(dataModel.rm, new CLinkResolver() { dataModel = dataModel });

            dataModel.rm.setLanguage("de");
            // The German text of strHello is "Hallo {Choice}", and {Choice} is filled with the
            // choice's current value, 2.
            Assert.Equal("Hallo 2", valueResolver.parseText("$$$strHello"));
            // A key that _LANGUAGE lacks comes back as its name without the $.
            Assert.Equal("strMissing", valueResolver.parseText("$strMissing"));
            // Text that does not start with a key mark comes back unchanged, including a $ pair in
            // its middle.
            Assert.Equal("In $targetDir$ now", valueResolver.parseText("In $targetDir$ now"));
            // Passing true turns the line break into one space.
            Assert.Equal("one two", valueResolver.parseText("one\r\ntwo", true));
            // strHello is volatile because its text holds {Choice}. strTitle holds no placeholder,
            // so it is not.
            Assert.True(valueResolver.isVolatile("$strHello"));
            Assert.False(valueResolver.isVolatile("$strTitle"));
        }

        #endregion

        #region Sample

        [Fact]
        public void sampleDefinitionLoadsWithEveryPageClassAndItsTexts()
        {
            // Wizard.xml is read from the folder the tests run in.
            CTWizardDataModel dataModel = loadFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Wizard.xml"));

            // Each of the five page classes must occur at least once, however often it repeats.
            Assert.Equal(new[] { "CDirPage", "COnlinePage", "CResetLayoutPage", "CUserLevelPage", "CUserPage" },
                dataModel.layoutTables.OfType<CPageTable>().Select(page => page.GetType().Name.Replace("Table", "")).Distinct().OrderBy(name => name));
            Assert.NotNull(dataModel.mainTable.startPage.link);
            // Every NextPage entry on every page must resolve to an existing page.
            foreach (CPageTable page in dataModel.layoutTables.OfType<CPageTable>())
                foreach (CLayoutTableEntry entry in page.layoutEntries.Where(entry => entry.layoutEntryType == CTWizardLayoutEntryType.NextPage))
                    Assert.NotNull(((CPageTableLink)entry.Value.entryValue).link);
            // Each key must give a text different from the key itself in both en and de.
            foreach (string strKey in new[] { "strDirPageTitle", "strOnlinePageContent", "strUserLevelPageContent", "strResetLayoutPageBottom", "strVersionChangedError" })
                foreach (string strLanguage in new[] { "en", "de" })
                {
                    dataModel.rm.setLanguage(strLanguage);
                    Assert.NotEqual(strKey, dataModel.rm.getString(strKey));
                }
        }

        #endregion
    }
}
