/*
 * Tool that uses the trueSizePls icon and reports "TrueSizePLS" both as its element type and as
 * its key name.
 */
using AlvaTix.Properties;

namespace AlvaTix.DomainObjects.Tools
{
    class TrueSizePlsTool : Tool
    {
        public TrueSizePlsTool()
        {
            Icon = Resources.trueSizePlsIcon;
        }


        public override string GetElementType()
        {
            return "TrueSizePLS";
        }

        public override string GetKeyName()
        {
            return "TrueSizePLS";
        }
    }
}
