/*
 * Manages a device's saved form records and the templates they come from. The data folder is laid
 * out as job, then form, then an "ike" folder of timestamped record files beside an "Images"
 * folder. Form names come from a default templates folder and, when licensed, a custom one. New
 * features are built from those templates, while saved records are parsed as XML and rebuilt
 * against the template copy stored next to them. Record files are ordered by the timestamp that
 * ends their name, which drives the next, previous, latest and position lookups.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using AlvaTix.DomainObjects;
using AlvaTix.DomainObjects.Identifiers;
using CsEmbLicenseKeyManager;

namespace AlvaTix.Data
{
    /// <summary>
    /// Holds only injected settings and services; all other state lives on disk, so each call reads
    /// the folders again.
    /// </summary>
    public class IkeDataRepository : IIkeDataRepository
    {
        /// <summary>
        /// Folder of custom templates; its forms are used only when the license check in
        /// GetCustomFormNames passes.
        /// </summary>
        readonly string _customFormsFolderPath;
        readonly string _defaultFormsFolderPath;
        private readonly IIkeFormFactory _ikeFormFactory;
        private readonly ILicenseKeyManager _licenseKeyManager;
        private readonly IFlaggedIkeFileRepository _flaggedIkeFileRepo;

        public IkeDataRepository(ILicenseKeyManager licenseKeyManager, 
            string customFormsFolderPath, string defaultFormsFolderPath, IIkeFormFactory ikeFormFactory, IFlaggedIkeFileRepository flaggedIkeFileRepo)
        {
            _customFormsFolderPath = customFormsFolderPath;
            _defaultFormsFolderPath = defaultFormsFolderPath;
            _ikeFormFactory = ikeFormFactory;
            _flaggedIkeFileRepo = flaggedIkeFileRepo;
            _licenseKeyManager = licenseKeyManager;
        }

        public IEnumerable<string> GetDefaultFormNames()
        {
            return GetFormNamesInDirectory(_defaultFormsFolderPath);
        }

        /// <summary>
        /// Without a license for the custom form keys this returns an empty list. GetLocation then
        /// finds no custom forms and falls back to a default form of the same name, or throws.
        /// </summary>
        public IEnumerable<string> GetCustomFormNames()
        {
            if(!_licenseKeyManager.IsLicensed(IkeFormFactory.LicenseKeyNames))
            {
                return new List<string>();
            }
            return GetFormNamesInDirectory(_customFormsFolderPath);
        }

        /// <summary>
        /// Lists files with the template extension and returns their names without extension,
        /// sorted; a missing folder gives an empty list rather than an error.
        /// </summary>
        private static IEnumerable<string> GetFormNamesInDirectory(string path)
        {
            var formNames = new List<string>();
            if (Directory.Exists(path))
            {
                var formPaths = Directory.GetFiles(path, "*" + Common.IkeFormExt);
                formNames.AddRange(formPaths.Select(t => Path.GetFileNameWithoutExtension(t)));
            }

            formNames.Sort();
            return formNames;
        }

        /// <summary>
        /// Rebuilds a saved record: the form name and hash in the XML pick the template copy saved
        /// in the record's own folder, the template's first line decides its location, the factory
        /// builds the form, and the saved values are then loaded into it.
        /// </summary>
        public IkeForm LoadFeature(string ikeFilePath, string job)
        {
            // A missing or unparsable file throws here, with its cause.
            XElement xmlData = XElement.Load(ikeFilePath);
            
            // Reading Value throws when the root has no form-name attribute.
            string formName = xmlData.Attribute(FullXmlElements.FormNameAttribute).Value;
            string iwfName = GetIwfFileName(formName, xmlData);
            string ikeFormFolder = Path.GetDirectoryName(ikeFilePath);
            string iwfPath = Path.Combine(ikeFormFolder, iwfName);
            IkeFormLocation iwfLocation = GetIkeFormLocation(iwfPath);

            IkeForm form = _ikeFormFactory.Build(iwfPath, iwfLocation, job, formName);
            LoadDataIntoForm(form, xmlData, ikeFilePath);
            return form;
        }

        private string GetIwfFileName( string formName, XElement formData )
        {
            // Template copies are named from form name and hash; for example, form "Survey" with
            // hash "ab12" gives "Survey_ab12" followed by the template extension.
            return formName + "_" + formData.Attribute(FullXmlElements.FormHashAttribute).Value + Common.IkeFormExt;
        }

        /// <summary>
        /// A template whose first line starts with an XML declaration is plain XML (Root), any other
        /// is a default form's archive (Default); an unreadable file falls back to Default after
        /// telling the user.
        /// </summary>
        private static IkeFormLocation GetIkeFormLocation(string iwfPath)
        {
            var location = IkeFormLocation.Default;
            try
            {
                using (var sr = new StreamReader(iwfPath))
                {
                    string firstLine = sr.ReadLine();
                    location = firstLine.StartsWith("<?xml") ? IkeFormLocation.Root : IkeFormLocation.Default;
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Failed to read iwf file from ike folder", ex);
                Common.ShowMessageBox("Could not read configuration file for this feature.");
            }
            return location;
        }

        /// <summary>
        /// Each child element's Name attribute must match a form element title; a child with no
        /// match gives a null element and the load throws.
        /// </summary>
        void LoadDataIntoForm(IkeForm form, XElement formData, string ikeFilePath)
        {
            if (form != null)
            {
                // These use Value, so a record missing its date or time attribute throws, whereas
                // the string cast for the serial number yields null when that attribute is absent.
                String date = formData.Attribute(FullXmlElements.DateAttribute).Value;
                String time = formData.Attribute(FullXmlElements.TimeAttribute).Value;
                form.SetOriginalSaveTime(date, time);
                form.SerialNumber = (string)formData.Attribute(FullXmlElements.SerialNumberAttribute);
                form.IsUserFlagged = _flaggedIkeFileRepo.LoadIsUserFlagged(ikeFilePath);

                foreach (XElement dataItem in formData.Elements())
                {
                    FormContent elem = form.Elements.FirstOrDefault(i => i.Title == dataItem.Attribute(FullXmlElements.NameAttribute).Value);
                    elem.LoadForReview(dataItem);
                }
            }
        }

        /// <summary>
        /// Returns null for a null or empty path and for any load or parse failure, so callers test
        /// for null instead of catching.
        /// </summary>
        private static XElement LoadXmlForFeature(string ikeFilePath)
        {
            XElement xmlForFeature = null;
            if (!string.IsNullOrEmpty(ikeFilePath))
            {
                try
                {
                    xmlForFeature = XElement.Load(ikeFilePath);
                }
                catch
                {
                    xmlForFeature = null;
                }
            }

            return xmlForFeature;
        }

        /// <summary>
        /// Returns the record whose name timestamp is the smallest one later than the given
        /// record's. Returns the given record itself when none is later, and an empty string when
        /// the folder or the record is not found.
        /// </summary>
        public string GetNextFeature(string ikeFile)
        {
            // The files below are listed with the system's own separators, so the given path is too.
            ikeFile = Path.GetFullPath(ikeFile);
            string ike_path = Path.GetDirectoryName(ikeFile);
            string feature_path = String.Empty;
            if (Directory.Exists(ike_path))
            {
                // find currently selected item.
                string current_compare = String.Empty;
                string compare_item = String.Empty;
                // The timestamp is the len_time characters just before the extension; with a
                // 14-character format and a 4-character extension, len_date is 18 and a
                // 40-character path gives characters 22 to 35.
                int len_time = Common.DateTimeFormat.Length;
                int len_date = len_time + Common.IkeFileExt.Length;
                List<string> sortedIkeFiles = GetSortedIkeFiles(ike_path);

                // Contains is tested against full listed paths, so the full path made above
                // selects its own file.
                for (int i = 0; i < sortedIkeFiles.Count; i++)
                {
                    if (sortedIkeFiles[i].Contains(ikeFile))
                    {
                        string time = sortedIkeFiles[i].Substring(sortedIkeFiles[i].Length - len_date, len_time);
                        feature_path = sortedIkeFiles[i];
                        compare_item = time;
                        current_compare = time;
                        break;
                    }
                }

                if (!String.IsNullOrEmpty(compare_item))
                {
                    // The first later stamp is taken because compare_item still equals
                    // current_compare; after that, only a stamp between the given one and the
                    // current pick replaces it. With stamps A < B < C < D and B given, A is
                    // skipped, C is picked, and D is not smaller than C, so C is returned.
                    for (int i = 0; i < sortedIkeFiles.Count; i++)
                    {
                        try
                        {
                            int len = sortedIkeFiles[i].Length;
                            // Shorter names cannot hold a timestamp and are skipped.
                            if (len >= len_date)
                            {
                                string compare_date = sortedIkeFiles[i].Substring(len - len_date, len_time);
                                // Ordering is by string comparison, so it follows time only while
                                // the format is fixed width with its fields from largest to
                                // smallest.
                                if (compare_date.CompareTo(compare_item) > 0)
                                {
                                    if (compare_item == current_compare ||
                                        compare_date.CompareTo(current_compare) < 0)
                                    {
                                        feature_path = sortedIkeFiles[i];
                                        current_compare = compare_date;
                                    }
                                }
                            }
                        }
                        catch
                        {
                            feature_path = String.Empty;
                        }
                    }
                }
            }
            return feature_path;
        }

        /// <summary>
        /// Mirror of GetNextFeature: returns the record with the largest timestamp earlier than the
        /// given one, or the given record when it is the earliest, or an empty string when it is
        /// not found. With A &lt; B &lt; C and C given, A is taken first and then replaced by B.
        /// </summary>
        public string GetPreviousFeature(string ikeFile)
        {
            // The files below are listed with the system's own separators, so the given path is too.
            ikeFile = Path.GetFullPath(ikeFile);
            string ike_path = Path.GetDirectoryName(ikeFile);
            string feature_path = String.Empty;
            if (Directory.Exists(ike_path))
            {
                // find currently selected item.
                string current_compare = String.Empty;
                string compare_item = String.Empty;

                int len_time = Common.DateTimeFormat.Length;
                int len_date = len_time + Common.IkeFileExt.Length;
                List<string> sortedIkeFiles = GetSortedIkeFiles(ike_path);

                // Only the first matching file is used; the loop breaks after it.
                foreach (var file in sortedIkeFiles.Where(t => t.Contains(ikeFile)))
                {
                    string time = file.Substring(file.Length - len_date, len_time);
                    feature_path = file;
                    compare_item = time;
                    current_compare = time;
                    break;
                }

                if (!String.IsNullOrEmpty(compare_item))
                {
                    for (int i = 0; i < sortedIkeFiles.Count; i++)
                    {
                        try
                        {
                            int len = sortedIkeFiles[i].Length;
                            if (len >= len_date)
                            {
                                string compare_date = sortedIkeFiles[i].Substring(len - len_date, len_time);
                                if (compare_date.CompareTo(compare_item) < 0)
                                {
                                    if (compare_item == current_compare ||
                                        compare_date.CompareTo(current_compare) > 0)
                                    {
                                        feature_path = sortedIkeFiles[i];
                                        current_compare = compare_date;
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            return feature_path;
        }

        /// <summary>
        /// Returns one folder's record files sorted by full path, which is the order GetFeaturePos
        /// counts positions in.
        /// </summary>
        static List<string> GetSortedIkeFiles(string ikePath)
        {
            var list = new List<string>(Directory.GetFiles(ikePath, "*" + Common.IkeFileExt));
            list.Sort();
            return list;
        }

        /// <summary>
        /// Returns null when the job/form ike folder is missing, and an empty string when it holds
        /// no record with a long enough name. Otherwise it returns the file with the greatest
        /// timestamp; on equal stamps the first in sorted order stays, because the test is strictly
        /// greater.
        /// </summary>
        public string GetLatestIkeFile(string formName, string jobName)
        {
            string latest = null;
            string ikePath = Path.Combine(Common.GetDataFolder(), jobName + @"\" + formName + @"\ike\");
            if (Directory.Exists(ikePath))
            {
                string latest_ike = String.Empty;
                string compare_date = String.Empty;
                int len_time = Common.DateTimeFormat.Length;
                int len_date = len_time + Common.IkeFileExt.Length;
                List<string> sortedIkeFiles = GetSortedIkeFiles(ikePath);

                for (int i = 0; i < sortedIkeFiles.Count; i++)
                {
                    try
                    {
                        int len = sortedIkeFiles[i].Length;
                        if (len >= len_date)
                        {
                            string comp_date = sortedIkeFiles[i].Substring(len - len_date, len_time);
                            // Any stamp beats the initial empty string, so the first eligible file
                            // is taken before later ones compete.
                            if (comp_date.CompareTo(compare_date) > 0)
                            {
                                latest_ike = sortedIkeFiles[i];
                                compare_date = comp_date;
                            }
                        }
                    }
                    catch
                    {
                    }
                }

                latest = latest_ike;
            }
            return latest;
        }

        /// <summary>
        /// Yields null when the form has no saved record, since the null or empty path goes through
        /// LoadXmlForFeature.
        /// </summary>
        public XElement GetLatestXmlForFeature(IIkeFormIdentifier ikeForm, string jobName)
        {
            string latestIkeFile = GetLatestIkeFile(ikeForm.Title, jobName);
            return LoadXmlForFeature(latestIkeFile);
        }

        /// <summary>
        /// Loading the full form lets each element delete its own attached files for the job; this
        /// needs the record file to still exist.
        /// </summary>
        private void DeleteImages(string ikeDataFile, string jobName)
        {
            IkeForm form = LoadFeature(ikeDataFile, jobName);
            form.DeleteAncilliaryFiles(jobName);
        }

        /// <summary>
        /// Clears the flag first and loads the record to find its attached files before the record
        /// file itself is deleted, since loading needs the file. A record that cannot be loaded is
        /// still deleted, and the load failure is passed on.
        /// </summary>
        public void DeleteIkeFileAndAssociatedData(IFeatureId feature)
        {
            _flaggedIkeFileRepo.WriteIsUserFlaggedToXEle(feature.Path, false);
            try
            {
                DeleteImages(feature.Path, feature.JobForm.Job.Name);
            }
            finally
            {
                File.Delete(feature.Path);
            }
        }

        /// <summary>
        /// Returns the 1-based position of the record among its folder's sorted files, e.g. 3 for
        /// the third file. Returns 0 when the path is empty or not listed; the test is exact string
        /// equality with the full path.
        /// </summary>
        public int GetFeaturePos(string ikeFile)
        {
            int pos = 0;
            if (!string.IsNullOrEmpty(ikeFile))
            {
                ikeFile = Path.GetFullPath(ikeFile);
                var files = GetSortedIkeFiles(Path.GetDirectoryName(ikeFile));
                for (int count = 0; count < files.Count; count++)
                {
                    if (ikeFile == files[count])
                    {
                        pos = count + 1;
                        break;
                    }
                }
            }
            else
            {
                Logger.Log("Invalid job/form");
            }

            return pos;
        }

        /// <summary>
        /// Counts record files in the data folder's job/form/ike folder, giving 0 and a log entry
        /// when either name is empty or the folder is missing.
        /// </summary>
        public int GetSavedFeatureCount(string job, string form)
        {
            int count = 0;
            if ((!string.IsNullOrEmpty(job)) && (!string.IsNullOrEmpty(form)))
            {
                string path = Path.Combine(Common.GetDataFolder(), Path.Combine(job, Path.Combine(form, "ike")));
                if (Directory.Exists(path))
                {
                    string[] files = Directory.GetFiles(path, "*" + Common.IkeFileExt);
                    count = files.Length;
                }
                else
                {
                    Logger.Log("Invalid path " + path);
                }
            }
            else
            {
                Logger.Log("Invalid job/form");
            }

            return count;
        }

        /// <summary>
        /// Creates the job folder when GetJobs does not list it, then makes sure each form has its
        /// own folder with "ike" and "Images" inside. Existing folders are left as they are, and an
        /// empty job name does nothing.
        /// </summary>
        public void CreateJobAndFormFolders(string job, IEnumerable<string> forms)
        {
            if (!string.IsNullOrEmpty(job))
            {
                //first create the root directory as required
                var jobList = GetJobs();
                string root = Common.GetDataFolder();
                // GetJobs lists only job folders that already hold a form with an ike folder, so
                // an empty job folder also comes through this branch; the existence check skips
                // recreating it.
                if (!jobList.Contains(job))
                {
                    if (!Directory.Exists(root))
                    {
                        Directory.CreateDirectory(root);
                    }

                    root = Path.Combine(root, job);
                    if (!Directory.Exists(root))
                    {
                        Directory.CreateDirectory(root);
                    }
                }
                else
                {
                    root = Path.Combine(root, job);
                }

                //now create all the subfolders that aren't there already
                foreach (var form in forms)
                {
                    string path = Path.Combine(root, form);
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }

                    string ikePath = Path.Combine(path, "ike");
                    if (!Directory.Exists(ikePath))
                    {
                        Directory.CreateDirectory(ikePath);
                    }

                    string imagePath = Path.Combine(path, "Images");
                    if (!Directory.Exists(imagePath))
                    {
                        Directory.CreateDirectory(imagePath);
                    }
                }
            }
        }

        /// <summary>
        /// Custom templates are checked first, so a licensed custom form shadows a default form of
        /// the same name; a name in neither list throws FormNotFoundException.
        /// </summary>
        IkeFormLocation GetLocation(string formName)
        {
            IkeFormLocation location;
            if (GetCustomFormNames().Contains(formName))
            {
                location = IkeFormLocation.Root;
            }
            else if (GetDefaultFormNames().Contains(formName))
            {
                location = IkeFormLocation.Default;
            }
            else
            {
                throw new FormNotFoundException("Form (" + formName + ") is no longer on the device. Please re-deploy again from " + Common.ProductName);
            }
            return location;
        }

        /// <summary>
        /// New features are built from the deployed template in the forms folder, unlike
        /// LoadFeature, which uses the copy saved beside the record.
        /// </summary>
        public IkeForm CreateNewFeature(string formName, string job)
        {
            var location = GetLocation(formName);
            string iwfPath = GetIwfPath(formName, location);
            return _ikeFormFactory.Build(iwfPath, location, job, formName);
        }

        /// <summary>
        /// Root maps to the custom folder and Default to the default folder; e.g. "Survey" at
        /// Default gives the default folder joined with "Survey", plus the template extension.
        /// </summary>
        private string GetIwfPath(string formName, IkeFormLocation location)
        {
            string filepath;
            if (location == IkeFormLocation.Default)
            {
                filepath = Path.Combine(_defaultFormsFolderPath, formName) + Common.IkeFormExt;
            }
            else
            {
                filepath = Path.Combine(_customFormsFolderPath, formName) + Common.IkeFormExt;
            }
            return filepath;
        }

        /// <summary>
        /// A subfolder of the job counts as a form only if it has an "ike" folder; any failure is
        /// logged and gives an empty list.
        /// </summary>
        public List<IJobFormId> GetFormsForJob(string jobFolder)
        {
            var job = new JobId(jobFolder);
            try
            {
                var ids = Directory.GetDirectories(job.Path).Where(formFolder => Directory.Exists(formFolder + @"\ike")).Select(formFolder => new JobFormId(job, Path.GetFileName(formFolder)));
                return ids.Cast<IJobFormId>().ToList();
            }
            catch (Exception ex)
            {
                Logger.Log("Failed to get forms for job", ex);
                return new List<IJobFormId>();
            }
        }

        /// <summary>
        /// Creates the data folder if absent, then lists each job folder holding at least one form
        /// subfolder with an "ike" folder; the break adds each job once. Failures are logged and
        /// give an empty list.
        /// </summary>
        public List<string> GetJobs()
        {
            var jobs = new List<string>();
            string root = Common.GetDataFolder();
            try
            {
                if (!Directory.Exists(root))
                {
                    Directory.CreateDirectory(root);
                }

                string[] jobFolders = Directory.GetDirectories(root);
            foreach (var jobFolder in jobFolders)
            {
                string[] subFolders = Directory.GetDirectories(jobFolder);
                foreach (var subFolder in subFolders)
                {
                    if (Directory.Exists(subFolder + @"\ike"))
                    {
                        jobs.Add(Path.GetFileName(jobFolder));
                        break;
                    }
                }
            }
            }
            catch (Exception ex)
            {
                Logger.Log("Failed to get jobs from datafolder: " + root, ex);
                jobs = new List<string>();
            }
            return jobs;
        }

        /// <summary>
        /// Builds the job and job-form identifiers from the names and defers to the overload below.
        /// </summary>
        public IEnumerable<IFeatureId> GetFeatures(string job, string form)
        {
            var jobObj = new JobId(job);
            var jobform = new JobFormId(jobObj, form);
            return GetFeatures(jobform);
        }

        /// <summary>
        /// Record files are those in the job-form folder ending with the record extension. They
        /// come back as identifiers named without the extension, sorted by the identifiers' default
        /// order; failures are logged and give an empty list.
        /// </summary>
        public IEnumerable<IFeatureId> GetFeatures(IJobFormId jobFormId)
        {
            try
            {
                var features = new List<IFeatureId>();
                var files = Directory.GetFiles(jobFormId.Path);
                features.AddRange(files.Where(file => file.EndsWith(Common.IkeFileExt)).Select(file => Path.GetFileNameWithoutExtension(file)).Select(name => new FeatureId(jobFormId, name)));
                features.Sort();
                return features;
            }
            catch (Exception ex)
            {
                Logger.Log("Failed to get features for path", ex);
                return new List<IFeatureId>();
            }
        }
    }
}
