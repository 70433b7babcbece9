/*
 * Holds one material entry as four strings, kept exactly as read from or written to the store's
 * Item attributes, with no parsing.
 */
namespace SFCalc_App
{
    class MaterialItem
    {
        public string name;
        public string chipLoad;
        public string cuttingSpeed;
        public string unitPower;

        public MaterialItem(string desc, string cl, string cs, string up)
        {
            name = desc;
            chipLoad = cl;
            cuttingSpeed = cs;
            unitPower = up;
        }
    }
}
