
/*
 * Tool kind that uses "LocalPoint" as both its element type and key name, and carries a settable
 * Recordings count.
 */
namespace AlvaTix.DomainObjects.Tools
{
    public class LocalPointTool : Tool
    {

        public LocalPointTool()
        {
            Icon = Properties.Resources.localPointIcon;
        }

        public override string GetElementType()
        {
            return "LocalPoint";
        }

        public override string GetKeyName()
        {
            return "LocalPoint";
        }


        public int Recordings { get; set; }
    }
}
