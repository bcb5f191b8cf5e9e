/*
 * Storage contract for jobs, forms and features kept as ike files. It creates, loads, deletes and
 * counts features, steps to the previous or next feature file, and reads the latest XML for a
 * form. It also lists jobs, default and custom form names, and the features in each job form.
 */
using AlvaTix.DomainObjects;
using AlvaTix.DomainObjects.Attributes;
using AlvaTix.DomainObjects.Identifiers;
using System.Collections.Generic;
using System.Xml.Linq;

namespace AlvaTix.Data
{
    public interface IIkeDataRepository
    {
        IkeForm CreateNewFeature(string formName, string job);
        void DeleteIkeFileAndAssociatedData(IFeatureId feature);
        string GetPreviousFeature(string ikeFile);
        string GetLatestIkeFile(string formName, string jobName);
        string GetNextFeature(string ikeFile);
        void CreateJobAndFormFolders(string job, IEnumerable<string> forms);
        int GetSavedFeatureCount(string job, string form);
        XElement GetLatestXmlForFeature(IIkeFormIdentifier ikeForm, string jobName);
        IkeForm LoadFeature(string ikeFilePath, string job);
        int GetFeaturePos(string ikeFile);
        IEnumerable<string> GetDefaultFormNames();
        IEnumerable<string> GetCustomFormNames();
        IEnumerable<IFeatureId> GetFeatures(IJobFormId jobFormId);
        List<IJobFormId> GetFormsForJob(string jobFolder);
        List<string> GetJobs();
    }
}
