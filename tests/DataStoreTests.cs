/*
 * Tests the material data store against temporary XML files. It covers creating a missing store,
 * loading items and the shared Params values from a written file, and saving items then loading
 * them back. Reflection reads and writes Params' public static fields as one array, so all sixteen
 * values are compared at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using SFCalc_App;
using Xunit;

// Params is static: every test that touches it stays in this class, so none run side by side.
public class DataStoreTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own file name, and Dispose
    /// removes that file afterward.
    /// </summary>
    readonly string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");

    public void Dispose()
    {
        File.Delete(path);
    }

    static string[] Row(MaterialItem m)
    {
        return new[] { m.name, m.chipLoad, m.cuttingSpeed, m.unitPower };
    }

    // Params' fields in their declared order: the default values, then the machine limits.
    static double[] ParamValues()
    {
        return typeof(Params).GetFields().Select(f => (double)f.GetValue(null)).ToArray();
    }

    static void SetParams(double[] values)
    {
        // values needs an entry for each field; the tests pass sixteen.
        FieldInfo[] fields = typeof(Params).GetFields();
        for (int i = 0; i < fields.Length; i++)
            fields[i].SetValue(null, values[i]);
    }

    [Fact]
    public void NewPathCreatesEmptyStoreAndTellsWhere()
    {
        string shown = null;
        // The constructor blocks in a modal message box, but its message loop still runs this
        // WinForms timer. The tick reads the box's text and closes every open form so the
        // constructor can return.
        Timer timer = new Timer { Interval = 200 };
        timer.Tick += (s, e) =>
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                // Mono's message box form keeps its text in this field.
                shown = (string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                form.Close();
            }
        };
        timer.Start();
        DataStore store = new DataStore(path);
        timer.Stop();

        Assert.Equal("Data store created at: " + path, shown);
        XElement root = XDocument.Load(path).Root;
        Assert.Equal("MaterialItems", root.Name.LocalName);
        Assert.False(root.HasElements);
        // Markers set before loading the empty store show, through the asserts below, that loading
        // leaves Params alone when the file has no default or machine elements.
        Params.feedRate = 7;
        Params.maxRPM = 9;
        Assert.Empty(store.loadItems());
        Assert.Equal(7, Params.feedRate);
        Assert.Equal(9, Params.maxRPM);
    }

    [Fact]
    public void LoadReturnsItemsByNameAndSetsParams()
    {
        File.WriteAllText(path,
            "<MaterialItems>" +
            "<Item Name='Steel' ChipLoad='0.002' CuttingSpeed='100' UnitPower='1.5'/>" +
            "<Item Name='Aluminium' ChipLoad='0' CuttingSpeed='800'/>" +
            $"<DefaultValues feedRate='{10.5}' chipLoad='{0.003}' spindleRPM='12000' spindlePower='2' unitPower='{0.3}'" +
            $" spindleEffic='{0.8}' cutWidth='{0.25}' cutDepth='{0.125}' cutterDiam='{0.5}' cuttingSpeed='600'/>" +
            "<MachineProperties minRPM='1000' maxRPM='24000' minFeed='1' maxFeed='300' minPower='0' maxPower='3'/>" +
            "</MaterialItems>");

        List<MaterialItem> items = new DataStore(path).loadItems();

        // Items come back sorted by name, and a missing UnitPower attribute loads as an empty
        // string.
        Assert.Equal(new[] { "Aluminium", "0", "800", "" }, Row(items[0]));
        Assert.Equal(new[] { "Steel", "0.002", "100", "1.5" }, Row(items[1]));
        Assert.Equal(2, items.Count);
        // The expected order follows Params' fields: the ten DefaultValues attributes, then the
        // six MachineProperties limits.
        Assert.Equal(new[] { 10.5, 0.003, 12000, 2, 0.3, 0.8, 0.25, 0.125, 0.5, 600, 1000, 24000, 1, 300, 0, 3 }, ParamValues());
    }

    [Fact]
    public void SaveReplacesFileAndLoadsBack()
    {
        File.WriteAllText(path, "<MaterialItems><Item Name='Old' ChipLoad='1' CuttingSpeed='1' UnitPower='1'/></MaterialItems>");
        // The values 1.5 to 16.5 are all distinct, so a field saved under the wrong attribute
        // would show up.
        double[] values = Enumerable.Range(1, 16).Select(i => i + 0.5).ToArray();
        SetParams(values);
        new DataStore(path).saveItems(new List<MaterialItem>
        {
            new MaterialItem("Titanium", "0.001", "50", "3"),
            new MaterialItem("Brass", "0.004", "300", ""),
        });
        // Zeroing Params first proves that the next load restores the saved values rather than
        // leaving them in place.
        SetParams(new double[16]);
        List<MaterialItem> items = new DataStore(path).loadItems();

        Assert.Equal(new[] { "Brass", "0.004", "300", "" }, Row(items[0]));
        Assert.Equal(new[] { "Titanium", "0.001", "50", "3" }, Row(items[1]));
        // A count of two shows the old item was replaced, not kept.
        Assert.Equal(2, items.Count);
        Assert.Equal(values, ParamValues());
    }
}
