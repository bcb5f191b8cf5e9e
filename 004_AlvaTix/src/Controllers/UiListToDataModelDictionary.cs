/*
 * Maps UI list row indexes to data model indexes. A form row is stored as 0 and a tool row as its
 * element index plus one, and lookups subtract that one again, so a stored 3 gives element 2.
 */
using System.Collections.Generic;

namespace AlvaTix.Controllers
{
    public class UiListToDataModelDictionary : Dictionary<int, int>
    {
        const int DATA_MODEL_FAKE_INDEX_FOR_FORM = 0;

        /// <summary>
        /// Example: element 0 on UI row 4 stores 4 -&gt; 1. Dictionary.Add throws if UI row 4 is
        /// already mapped.
        /// </summary>
        public void AddMappingForToolElementToUiListRow(int dataModelElementIndex, int uiIndex)
        {
            //lookup tables are offset by 1 as form occupies x = 0, y = 0
            Add(uiIndex, dataModelElementIndex + 1);
        }

        public void AddMappingForFeatureElementToUiListRow(int uiIndex)
        {
            Add(uiIndex, DATA_MODEL_FAKE_INDEX_FOR_FORM);
        }

        /// <summary>
        /// An unmapped row leaves retVal at 0, just like a form row, so both return -1.
        /// </summary>
        public int GetDataModelIndexForForm(int uiIndexClicked)
        {
            var retVal = 0;
            TryGetValue(uiIndexClicked, out retVal);
            retVal--;
            return retVal;
        }

        public bool GetIndexIsForm(int uiIndexClicked)
        {
            var retVal = 0;
            TryGetValue(uiIndexClicked, out retVal);
            return retVal == DATA_MODEL_FAKE_INDEX_FOR_FORM;
        }

        /// <summary>
        /// This tests for a stored 0, the same value used to mark the form, and unmapped rows also
        /// give true.
        /// </summary>
        public bool GetIndexIsJob(int uiIndexClicked)
        {
            var retVal = 0;
            TryGetValue(uiIndexClicked, out retVal);
            return retVal == 0;
        }

        public int GetDataModelIndexForToolOrField(int uiIndexClicked)
        {
            var retVal = 0;
            TryGetValue(uiIndexClicked, out retVal);
            retVal--;
            return retVal;
        }
    }
}
