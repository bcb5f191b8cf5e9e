using AlvaTix.Properties;

namespace AlvaTix.DomainObjects.Tools
{
    /// <summary>
    /// Height measurement taken in three shots; element type and key name are both
    /// "ThreeShotHeight". It has no icon of its own and shows the span height icon.
    /// </summary>
    class ThreeShotHeightTool : Tool
    {
        public ThreeShotHeightTool()
        {
            Icon = Resources.spanHeightIcon;
        }

        public override string GetElementType()
        {
            return "ThreeShotHeight";
        }

        public override string GetKeyName()
        {
            return "ThreeShotHeight";
        }
    }
}
