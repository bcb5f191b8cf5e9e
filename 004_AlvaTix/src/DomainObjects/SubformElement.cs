using System.Xml.Linq;

namespace AlvaTix.DomainObjects
{
    /// <summary>
    /// A row of the form that opens a subform, named by its title. It holds no data of its own:
    /// it is neither saved nor reloaded, and it has no files. It shows the form icon and, like a
    /// form, an arrow.
    /// </summary>
    public class SubformElement : FormContent
    {
        private const string ARROW_IMAGE_INDEX = "4";

        public SubformElement(string title)
        {
            Title = title;
            Icon = Properties.Resources.defaultWorkflowIcon;
        }

        public override string[] DisplayData(int index)
        {
            return GetDisplayDataForText(index, Text, ARROW_IMAGE_INDEX);
        }

        public override string GetElementType()
        {
            return "SubForm";
        }

        public override void LoadForReview(XElement data)
        {
        }

        public override void DeleteAncilliaryFiles(string savePath)
        {
        }
    }
}
