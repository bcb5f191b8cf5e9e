/*
 * A tool with its own icon, whose element type and key name are both SpanHeight.
 */
using AlvaTix.DomainObjects;
using AlvaTix.Properties;

namespace AlvaTix.DomainObjects.Tools
{
    class SpanHeightTool : Tool
    {
        public SpanHeightTool()
        {
            Icon = Resources.spanHeightIcon;
        }

        public override string GetElementType()
        {
            return "SpanHeight";
        }

        public override string GetKeyName()
        {
            return "SpanHeight";
        }
    }
}
