namespace AlvaTix.DomainObjects.Tools
{
    /// <summary>
    /// Defines a Tool which always returns the target location
    /// </summary>
    // ReSharper disable UnusedMember.Global
    internal class TargetPositionTool : Tool
    {
        /// <summary>
        /// This tool has only an icon and its names, so the base Tool supplies all of its location
        /// behaviour.
        /// </summary>
        public TargetPositionTool()
        {
            Icon = Properties.Resources.targetIcon;
        }

        /// <summary>
        /// The element type and the key name are the same string.
        /// </summary>
        public override string GetElementType()
        {
            return "TargetPosition";
        }

        public override string GetKeyName()
        {
            return "TargetPosition";
        }
    }
}
