/*
 * A view showing a titled list of values to choose from. It reports each new selection and is told
 * whether saving is allowed and what the result text is.
 */
using System;
using System.Collections.Generic;
using AlvaTix.DomainObjects.Attributes;

namespace AlvaTix.Views.AttributeViews
{
    public interface IListyListView : IAAttributeView
    {
        string Title { set; }
        void SetList(IEnumerable<ListValue> values);
        Boolean CanSave { set; }
        String Result { set; }
        event Action<ListValue> NewSelection;
    }
}
