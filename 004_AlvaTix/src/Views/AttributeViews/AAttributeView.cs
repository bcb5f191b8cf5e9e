/*
 * Copies the value a concrete attribute view has collected into the matching attribute element.
 * UpdateDomObjForResult checks the element's runtime type in a fixed order, and the first match
 * wins. It casts this view to the view type paired with that attribute, so the caller must hand
 * each element only to its matching view.
 */
using System.Windows.Forms;
using AlvaTix.DomainObjects;
using AlvaTix.DomainObjects.Attributes;

namespace AlvaTix.Views.AttributeViews
{
	public class AAttributeView : BaseViewWithKeyboard, IAAttributeView
	{
		#region Constructor

		/// <summary>
		/// Protected, so only derived views create instances.
		/// </summary>
		protected AAttributeView()
		{
		}
	
		#endregion

		#region IAAttributeView Members

		/// <summary>
		/// Elements that match none of the checks are left unchanged.
		/// </summary>
		public void UpdateDomObjForResult(Element element)
		{
			// check each type here...

			if (element is BooleanAttribute)
			{
                (element as BooleanAttribute).Result = (this as BooleanListView).Result;
				return;
			}

			if (element is ListAttribute)
			{
				(element as ListAttribute).Result = (this as ListyListView).Result;
				return;
			}

			if (element is TextAttribute)
			{
				(element as TextAttribute).Result = (this as TextView).Result;
				return;
			}

            if (element is NumericAttribute)
			{
                (element as NumericAttribute).Result = (this as NumericView).Result;
				return;
			}

			// The AttributeView has already set the audio file
			if (element is AudioAttribute)
			{
                (this as AudioView).SetDomObjResult(element as AudioAttribute);
				return;
			}

            if (element is DateTimeAttribute)
            {
                (element as DateTimeAttribute).Result = (this as DateTimeView).Result;
                return;
            }

            if (element is LinearReferenceAttribute)
            {
                (element as  LinearReferenceAttribute).Result = (this as LinearReferenceView).LinearReferenceResult;
                return;
            }

			return;
		}

		#endregion
	}
}
