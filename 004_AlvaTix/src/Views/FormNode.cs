/*
 * Shows a job form as a node in a Resco advanced tree; pressing its button or key starts a new
 * feature on that form and its job through the GardeNoController singleton, and entering the node
 * expands it.
 */
using AlvaTix.Controllers;
using AlvaTix.DomainObjects.Identifiers;
using Resco.Controls.AdvancedTree;

namespace AlvaTix.Views
{
    internal sealed class FormNode : Node, IActionableNode
    {
        private const string BLACK_ICON_INDEX = "1";
        private const string WHITE_ICON_INDEX = "0";

        private readonly IJobFormId _jobForm;

        public FormNode(IJobFormId jobForm)
            : base(1, 4, 1)
        {
            _jobForm = jobForm;
            // The first string is the form name; the other two are icon indexes, white then black.
            StringData = new[] { jobForm.Name, WHITE_ICON_INDEX, BLACK_ICON_INDEX };
        }

        #region IActionableNode Members

        public void ButtonAction()
        {
            GardeNoController.Instance.StartNewFeature(_jobForm.Name, _jobForm.Job.Name, true);
        }

        public void KeyAction()
        {
            ButtonAction();
        }

        public void NodeEntered()
        {
            Expand();
        }

        #endregion IActionableNode Members
    }
}
