/*
 * A tool with its own icon, whose element type and key name are both TreeDiameter.
 */
using AlvaTix.DomainObjects;
using AlvaTix.Properties;

namespace AlvaTix.DomainObjects.Tools
{
    class TreeDiameterTool : Tool
    {
        public TreeDiameterTool()
        {
            Icon = Resources.treeDiameterIcon;
        }

        public override string GetElementType()
        {
            return "TreeDiameter";
        }

        public override string GetKeyName()
        {
            return "TreeDiameter";
        }
    }
}
