/*
 * A tree node for one saved feature that shows its short name and name, with a separate template
 * when the feature is flagged. Its button asks for confirmation, then deletes the feature's data
 * through the repository while a wait cursor shows, and removes the node from the tree. Entering
 * the node asks the main controller to review that feature, passing its name, job form and job.
 */
using AlvaTix.Controllers;
using AlvaTix.Data;
using AlvaTix.DomainObjects.Identifiers;
using Resco.Controls.AdvancedTree;
using System;
using System.IO;

namespace AlvaTix.Views
{
    sealed class FeatureNode : Resco.Controls.AdvancedTree.Node, IActionableNode
    {
        const int UNSELECTED_DEFAULT_FEATURE_TEMPLATE = 2;
        const int UNSELECTED_FLAGGED_FEATURE_TEMPLATE = 7;
        readonly IFeatureId _feature;
        readonly IViewHelper _viewHelper;
        readonly IIkeDataRepository _ikeDataRepository;

        public FeatureNode(bool isFlagged, IFeatureId feature, IIkeDataRepository ikeDataRepository, IViewHelper viewHelper, FormNode formNode)
            : base(isFlagged ? UNSELECTED_FLAGGED_FEATURE_TEMPLATE : UNSELECTED_DEFAULT_FEATURE_TEMPLATE, 5, 1)
        {
            _feature = feature;
            _ikeDataRepository = ikeDataRepository;
            _viewHelper = viewHelper;
            HidePlusMinus = true;
            // StringData supplies the node's text cells in template order: short name first, then
            // name.
            StringData = new[] { feature.ShortName, feature.Name };
        }

        public void ButtonAction()
        {
            DeleteFeatureFromJobForm(_feature);
        }

        void DeleteFeatureFromJobForm(IFeatureId featureId)
        {
            if (_viewHelper.ShowOkCancelMessageBox("Delete feature?\nAll feature data will be deleted.", "Yes"))
            {
                try
                {
                    // The wait cursor is disposed when the using block ends, even if the delete
                    // throws.
                    using (_viewHelper.GetWaitCursor())
                    {
                        _ikeDataRepository.DeleteIkeFileAndAssociatedData(featureId);
                    }
                }
                catch (DirectoryNotFoundException e)
                {
                    Logger.Log(e.Message + " not found");
                }
                catch (FileNotFoundException e)
                {
                    Logger.Log(e.Message + " not found");
                }
                catch (Exception e)
                {
                    Logger.Log(String.Format("Misc exception deleting {0}", featureId.Path), e);
                }
                // This runs after any caught error too, so once the user confirms, the node leaves
                // the tree even if deletion failed.
                Remove();
            }
        }

        public void KeyAction()
        {
        }

        public void NodeEntered()
        {
            GardeNoController.Instance.ReviewFeature(_feature.Name, _feature.JobForm.Name, _feature.JobForm.Job.Name);
        }
    }
}
