/*
 * Tree node for one job, showing the job name as its text. The button and key actions both ask the
 * controller to add a new form to that job, and entering the node expands it.
 */
using AlvaTix.Controllers;
using AlvaTix.DomainObjects.Identifiers;
using Resco.Controls.AdvancedTree;

namespace AlvaTix.Views
{
    sealed class JobNode : Node, IActionableNode
    {
        private readonly IJobId _job;
        public JobNode(IJobId job)
            : base(0, 3, 1)
        {
            _job = job;
            StringData = new[] { job.Name };
        }

        public void ButtonAction()
        {
            GardeNoController.Instance.AddNewFormToJob(_job.Name);
        }

        public void KeyAction()
        {
            ButtonAction();
        }
		
		public void NodeEntered(){
			this.Expand();
		}
    }
}
