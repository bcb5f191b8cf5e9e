/*
 * Tool kind that uses "TrueSize3D" as both its element type and key name, with its own icon.
 */
namespace AlvaTix.DomainObjects.Tools
{
    class TrueSize3DTool : Tool
    {
        public TrueSize3DTool()
        {
            Icon = AlvaTix.Properties.Resources.trueSize3dIcon;
        }

        public override string GetElementType()
        {
            return "TrueSize3D";
        }

        public override string GetKeyName()
        {
            return "TrueSize3D";
        }
    }
}
