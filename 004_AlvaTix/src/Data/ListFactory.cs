using System;
using System.Collections.Generic;
using AlvaTix.DomainObjects.Attributes;
using System.Text.RegularExpressions;
using System.Linq;

namespace AlvaTix.Data
{
    public class ListFactory
    {
        /// <summary>
        /// Parse the content value from a string to a list value. This method is used when loading xml from a file or saving xml to a file.
        /// </summary>
        /// <param name="content">The actual string value from the element content</param>
        /// <param name="listAttribute">The list attribute this method must populate</param>
        public void ParseListValue(string content, IListAttribute listAttribute)
        {
            ListValue parent = null;
            List<ListValue> collection = listAttribute.List;

            if (content.StartsWith("IKESTRUCTUREDLIST"))
            {
                Stack<ListValue> listStack = new Stack<ListValue>();
                string[] sections = content.Split(new char[] { '|' });
                ListValue previousListValue = null;
                foreach (String dataItem in sections)
                {
                    if (!dataItem.Equals("IKESTRUCTUREDLIST")) //Ignore tag here
                    {
                        if (dataItem.Equals(@"\"))
                        {
                            //Parse the item into list values
                            if (previousListValue != null && 
                                (!listStack.Any() || !previousListValue.Equals(listStack.Peek())))
                            {
                                collection = previousListValue.Children;
                                listStack.Push(previousListValue);
                            }
                        }
                        else if (dataItem.Equals(@"/"))
                        {
                            // Popping an empty stack would throw, so an unbalanced "/" is ignored.
                            if (listStack.Any())
                                listStack.Pop(); //candidate for potentional problems if a previous form submission was interupted prematurely.
                            if (listStack.Any())
                                collection = listStack.Peek().Children;
                            else
                                collection = listAttribute.List;
                        }
                        else
                        {
                            // Items inside an open level get the item on top of the stack as their
                            // parent.
                            ListValue currentListValue = listStack.Any() ? new ListValue(dataItem, listStack.Peek()) : new ListValue(dataItem);
                            collection.Add(currentListValue);
                            previousListValue = currentListValue;
                        }
                    }
                }
            }
            else
            {
                foreach (string listvalue in Regex.Split(content, @"__"))
                {
                    // Existing entries at the current level are reused, so "A__B" followed by
                    // "A__C" share one A.
                    ListValue match = collection.FirstOrDefault(e => e.Equals(new ListValue(listvalue)));
                    if (match != null)
                    {
                        parent = match;
                    }
                    else
                    {
                        // parent is null for the first segment, which makes it a top-level value.
                        // For example, "A__B" on an empty list adds A at the top and B under A.
                        parent = new ListValue(listvalue, parent);
                        collection.Add(parent);
                    }
                    collection = parent.Children;
                }
            }
        }
    }
}
