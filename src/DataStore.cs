/*
 * Persists a list of material entries plus the shared Params settings to one XML file and reads
 * them back. The constructor makes sure the file exists, creating one with only an empty
 * MaterialItems root. loadItems parses the file into MaterialItem objects and copies the
 * DefaultValues and MachineProperties attributes straight into the static Params fields. saveItems
 * rebuilds the file from scratch out of a supplied list and the current Params values. The methods
 * share the file path and reuse the document and stream fields, so each call replaces what the
 * previous call left there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace SFCalc_App
{
    class DataStore
    {
        /// <summary>
        /// The document, stream and writer fields are reassigned by every load, save or file
        /// creation rather than kept between calls.
        /// </summary>
        XmlDocument xd;
        FileStream lfile;
        XmlTextWriter xtw;        
        string filePath;

        /// <summary>
        /// Constructor to create data store. If file does not exist, create an empty one
        /// </summary>
        public DataStore(string filePath)
        {
            // Only a missing file triggers creation; an existing file is kept as is and is first
            // read by loadItems.
            if (!File.Exists(filePath))
            {
                createFile(filePath);
                // The message box blocks until dismissed, so construction does not finish until
                // the user closes it.
                MessageBox.Show("Data store created at: " + filePath);
            }
            this.filePath = filePath;
        }

        /// <summary>
        /// create data store at <paramref name="filePath"/> with an empty root element.
        /// </summary>
        private void createFile(string filePath)
        {
            // The writer overwrites any file at the path and leaves an XML declaration with an
            // empty MaterialItems element, which saveItems needs as the DocumentElement to append
            // to.
            xtw = new XmlTextWriter(filePath, Encoding.UTF8);
            xtw.WriteStartDocument();
            xtw.WriteStartElement("MaterialItems");
            xtw.WriteEndElement();
            xtw.Close();
        }

        /// <summary>
        /// create sorted list materialItems from data store[filePath] and return to caller
        /// </summary>
        public List<MaterialItem> loadItems()
        {
            MaterialItem materialItem;
            List<MaterialItem> materialItems = new List<MaterialItem>();
            xd = new XmlDocument();
            // With no resolver, no external resources such as DTDs are fetched while the file
            // loads.
            xd.XmlResolver = null;
            
            lfile = new FileStream(filePath, FileMode.Open);
            try
            {
                xd.Load(lfile);
            }
            finally
            {
                // Closed here so a malformed file or a bad number below leaves no handle open.
                lfile.Close();
            }
            
            // Matches Item elements at any depth in document order; a missing attribute yields an
            // empty string, which is stored in the item unchanged.
            XmlNodeList xnl = xd.GetElementsByTagName("Item");
            for (int i = 0; i < xnl.Count; i++)
            {
                XmlElement ele = (XmlElement)xnl[i];
                string name = ele.GetAttribute("Name");                
                string chipLoad  = ele.GetAttribute("ChipLoad");
                string cuttingSpeed  = ele.GetAttribute("CuttingSpeed");
                string unitPower = ele.GetAttribute("UnitPower");
                materialItem = new MaterialItem(name, chipLoad, cuttingSpeed, unitPower);
                materialItems.Add(materialItem);                
            }

            xnl = xd.GetElementsByTagName("DefaultValues");
            for (int i = 0; i < xnl.Count; i++)
            {
                XmlElement ele = (XmlElement)xnl[i];
                Params.feedRate = Convert.ToDouble(ele.GetAttribute("feedRate"));                
                Params.chipLoad = Convert.ToDouble(ele.GetAttribute("chipLoad"));
                Params.spindleRPM = Convert.ToDouble(ele.GetAttribute("spindleRPM"));
                Params.spindlePower = Convert.ToDouble(ele.GetAttribute("spindlePower"));
                Params.unitPower = Convert.ToDouble(ele.GetAttribute("unitPower"));
                Params.spindleEffic = Convert.ToDouble(ele.GetAttribute("spindleEffic"));
                Params.cutWidth = Convert.ToDouble(ele.GetAttribute("cutWidth"));
                Params.cutDepth = Convert.ToDouble(ele.GetAttribute("cutDepth"));
                Params.chipLoad = Convert.ToDouble(ele.GetAttribute("chipLoad"));
                Params.cutterDiam = Convert.ToDouble(ele.GetAttribute("cutterDiam"));
                Params.cuttingSpeed = Convert.ToDouble(ele.GetAttribute("cuttingSpeed"));
            }
            
            // Same pattern as DefaultValues: the last element wins and a bad value throws partway
            // through.
            xnl = xd.GetElementsByTagName("MachineProperties");
            for (int i = 0; i < xnl.Count; i++)
            {
                XmlElement ele = (XmlElement)xnl[i];
                Params.minRPM = Convert.ToDouble(ele.GetAttribute("minRPM"));
                Params.maxRPM = Convert.ToDouble(ele.GetAttribute("maxRPM"));
                Params.minFeed = Convert.ToDouble(ele.GetAttribute("minFeed"));
                Params.maxFeed = Convert.ToDouble(ele.GetAttribute("maxFeed"));
                Params.minPower = Convert.ToDouble(ele.GetAttribute("minPower"));
                Params.maxPower = Convert.ToDouble(ele.GetAttribute("maxPower"));
            }
            
            // Sorts with the default culture-aware string comparer, so for example "aluminum"
            // comes before "Brass", where an ordinal sort would put "Brass" first.
            return materialItems.OrderBy(o => o.name).ToList();
        }

        /// <summary>
        /// create data store. Add values in <paramref name="materialItems"/> 
        /// and default values from Params
        /// </summary>
        public void saveItems(List<MaterialItem> materialItems)
        {
            xd = new XmlDocument();
            // Deleting and recreating the file means anything not rebuilt below is gone from the
            // store.
            File.Delete(filePath);
            createFile(filePath);
            
            // Loading the fresh file supplies the MaterialItems root that the new elements are
            // appended to.
            lfile = new FileStream(filePath, FileMode.Open);
            xd.Load(lfile);
            // Items are written in list order, not re-sorted; loadItems sorts them again on the
            // way back.
            foreach (MaterialItem materialItem in materialItems)
            {
                XmlElement ele = xd.CreateElement("Item");
                ele.SetAttribute("Name", materialItem.name);
                ele.SetAttribute("ChipLoad", materialItem.chipLoad);
                ele.SetAttribute("CuttingSpeed", materialItem.cuttingSpeed);
                ele.SetAttribute("UnitPower", materialItem.unitPower);
                xd.DocumentElement.AppendChild(ele);                    
            }
                XmlElement ele1 = xd.CreateElement("DefaultValues");
                ele1.SetAttribute("feedRate", Params.feedRate.ToString());
                ele1.SetAttribute("chipLoad", Params.chipLoad.ToString());
                ele1.SetAttribute("spindleRPM", Params.spindleRPM.ToString());
                ele1.SetAttribute("spindlePower", Params.spindlePower.ToString());
                ele1.SetAttribute("unitPower", Params.unitPower.ToString());
                ele1.SetAttribute("spindleEffic", Params.spindleEffic.ToString());
                ele1.SetAttribute("cutWidth", Params.cutWidth.ToString());
                ele1.SetAttribute("cutDepth", Params.cutDepth.ToString());
                ele1.SetAttribute("chipLoad", Params.chipLoad.ToString());
                ele1.SetAttribute("cutterDiam", Params.cutterDiam.ToString());
                ele1.SetAttribute("cuttingSpeed", Params.cuttingSpeed.ToString());
                xd.DocumentElement.AppendChild(ele1);

                XmlElement ele2 = xd.CreateElement("MachineProperties");
                ele2.SetAttribute("minRPM", Params.minRPM.ToString());
                ele2.SetAttribute("maxRPM", Params.maxRPM.ToString());
                ele2.SetAttribute("minFeed", Params.minFeed.ToString());
                ele2.SetAttribute("maxFeed", Params.maxFeed.ToString());
                ele2.SetAttribute("minPower", Params.minPower.ToString());
                ele2.SetAttribute("maxPower", Params.maxPower.ToString());
                xd.DocumentElement.AppendChild(ele2);
            // The stream is closed before Save because Save writes to the same path the open
            // stream still holds.
            lfile.Close();
            xd.Save(filePath);
        }
    }
}
