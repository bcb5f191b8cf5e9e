/*
 * Placeholder view that shows only the product name as its title; ViewService replaces it with the
 * home view when it is shown.
 */
using System.Windows.Forms;
using Resco.Controls.AdvancedTree;
using Resco.Controls.OutlookControls;
using Resco.Controls.AdvancedList;
using AlvaTix.DomainObjects.Attributes;

namespace AlvaTix.Views.Internal
{
    public class NullView : BaseView
    {
        public NullView() : 
            base() 
        {
            _itemTitle.Text = Common.ProductName;
        }
    }
}
