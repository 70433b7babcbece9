using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace SFCalc_App
{
    /// <summary>
    /// Opens the data store, lists its materials and saves them back.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The data file is args[0] when given, else MaterialItems.xml in the program's folder.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            string filePath = args.Length > 0 ? args[0] : Path.Combine(Application.StartupPath, "MaterialItems.xml");
            DataStore dataStore = new DataStore(filePath);
            List<MaterialItem> materialItems = dataStore.loadItems();
            foreach (MaterialItem materialItem in materialItems)
            {
                Console.WriteLine(materialItem.name + "\t" + materialItem.chipLoad + "\t" +
                    materialItem.cuttingSpeed + "\t" + materialItem.unitPower);
            }
            dataStore.saveItems(materialItems);
        }
    }
}
