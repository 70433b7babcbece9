/*
 * Runs the built program as a separate mono process on a temporary store file, then checks what it
 * printed and what it wrote back. The items must print tab-separated and sorted by name, and the
 * default values must survive the save.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SFCalc_App;
using Xunit;

public class ProgramTests
{
    [Fact]
    public void StartListsMaterialsByNameAndSavesThemSorted()
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
        File.WriteAllText(path,
            "<MaterialItems>" +
            "<Item Name='Steel' ChipLoad='2' CuttingSpeed='100' UnitPower='1'/>" +
            "<Item Name='Brass' ChipLoad='4' CuttingSpeed='300' UnitPower='5'/>" +
            "<DefaultValues feedRate='10' chipLoad='3' spindleRPM='12000' spindlePower='2' unitPower='6'" +
            " spindleEffic='8' cutWidth='7' cutDepth='9' cutterDiam='11' cuttingSpeed='600'/>" +
            "</MaterialItems>");
        // Quoting both paths keeps spaces in them from splitting the arguments.
        ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + typeof(DataStore).Assembly.Location + "\" \"" + path + "\"")
        {
            UseShellExecute = false,
            RedirectStandardOutput = true,
        };

        string output;
        using (Process process = Process.Start(start))
        {
            // Reading all output before waiting avoids a stall if the child fills the pipe buffer.
            output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            Assert.Equal(0, process.ExitCode);
        }

        // Carriage returns are stripped so the check holds whatever line ending the runtime
        // writes.
        Assert.Equal("Brass\t4\t300\t5\nSteel\t2\t100\t1\n", output.Replace("\r", ""));
        XElement root = XDocument.Load(path).Root;
        File.Delete(path);
        Assert.Equal(new[] { "Brass", "Steel" }, root.Elements("Item").Select(e => (string)e.Attribute("Name")));
        XElement defaults = root.Element("DefaultValues");
        Assert.Equal("12000", (string)defaults.Attribute("spindleRPM"));
        Assert.Equal("600", (string)defaults.Attribute("cuttingSpeed"));
    }
}
