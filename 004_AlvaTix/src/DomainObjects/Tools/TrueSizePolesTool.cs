/*
 * Tool that uses the trueSizePole icon and reports "TrueSizePole" both as its element type and as
 * its key name.
 */
using AlvaTix.Properties;

namespace AlvaTix.DomainObjects.Tools
{
    class TrueSizePolesTool : Tool
    {
        public TrueSizePolesTool()
        {
            Icon = Resources.trueSizePoleIcon;
        }

        public override string GetElementType()
        {
            return "TrueSizePole";
        }

        public override string GetKeyName()
        {
            return "TrueSizePole";
        }
    }
}
