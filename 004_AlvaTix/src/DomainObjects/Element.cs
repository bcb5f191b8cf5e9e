/*
 * Abstract base of every form item, holding a title, text, icon and owning subform. Subclasses
 * must supply display rows, a type name and loading of saved XML, and only they can set Dirty.
 */
using System;
using System.Drawing;
using System.Xml.Linq;


namespace AlvaTix.DomainObjects
{
    public abstract class Element
    {
        public bool Dirty { get; protected set; }

        protected Element()
        {
            Icon = null;
            Title = "";
            Text = "";
        }

        public string SubForm { get; set; }

        public string Title { get; set; }

        public string Text { get; set; }

        public Bitmap Icon { get; set; }

        public abstract String[] DisplayData(int index);

        public abstract String GetElementType();

        public abstract void LoadForReview(XElement data);
    }
}
