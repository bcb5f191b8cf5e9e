using AlvaTix.DomainObjects;

namespace AlvaTix.Views.AttributeViews
{
    /// <summary>
    /// An attribute editor view: its main bar clicks, and writing its result onto the element.
    /// </summary>
    public interface IAAttributeView : IBaseView
    {
        void UpdateDomObjForResult(Element element);
    }
}
