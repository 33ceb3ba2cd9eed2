// Stands in for the tax-calculation engine behind ITaxDataModelService: an in-memory model of
// runtimes, returns (projects), group and container copies and field values. The group templates
// and forms come from the catalogue file taxengine/templates.xml beside the application; a return
// is written as a text file ("QUARORIA-TAX 1", "TEMPLATE=id", then "form:field:element=value"
// lines) or as TaxML. Setting a field value marks the return dirty and raises the calcs-complete
// events.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Quaroria.Service.Forms;

namespace Intuit.Dalvevik.Quaroria.Service.TaxDataModel
{
    ///<summary>
    /// The tax engine.
    ///</summary>
    public class TaxDataModelService : ITaxDataModelService
    {
        internal const string FileHeader = "QUARORIA-TAX 1";
        internal const string ItemizationFormId = "ITEMIZE";

        private static readonly TaxDataModelService myInstance = new TaxDataModelService();

        private readonly Dictionary<string, Runtime> myRuntimes = new Dictionary<string, Runtime>();
        private TaxReturnProject myActiveTaxReturnProject;

        private class Runtime
        {
            internal TdmRuntime Info;
            internal XElement Catalogue;
            internal readonly List<GroupTemplate> Templates = new List<GroupTemplate>();
            internal readonly Dictionary<string, Project> Projects = new Dictionary<string, Project>();
        }

        private class Project
        {
            internal TaxReturnProject Info;
            internal GroupTemplate Template;
            internal readonly SortedDictionary<string, string> Values = new SortedDictionary<string, string>(StringComparer.Ordinal);
            internal readonly List<ContainerCopyList> Groups = new List<ContainerCopyList>();
        }

        ///<summary>Gets the engine.</summary>
        public static TaxDataModelService Instance
        {
            get { return myInstance; }
        }

        ///<summary>Gets or sets the catalogue of group templates and forms.</summary>
        public static string TemplatesFile { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "taxengine", "templates.xml");

        public event EventHandler<ContainerCopyEventArgs> CalcsCompleteOnContainer;
        public event EventHandler CalcsComplete;
        public event EventHandler<ContainerCopyEventArgs> ContainerCopyRemoved;
        public event EventHandler<GroupCopyEventArgs> GroupCopyRemoved;

        public TdmRuntime ActiveRuntime { get; set; }

        public TaxReturnProject ActiveTaxReturnProject
        {
            get { return myActiveTaxReturnProject; }
            set { myActiveTaxReturnProject = value; }
        }

        public TaxReturnContext ActiveTaxReturnContext { get; set; }

        public string FederalFormsetId
        {
            get
            {
                Project project = Find(myActiveTaxReturnProject);
                return project != null ? project.Template.Id : null;
            }
        }

        public bool IsActiveFormsetFederal
        {
            get
            {
                TaxReturnContext context = ActiveTaxReturnContext;
                return context == null || context.ActiveGroupTemplate == null
                    || (context.ActiveGroupTemplate.AgencyScope & GroupTemplate.AgencyScopeType.Federal) == GroupTemplate.AgencyScopeType.Federal;
            }
        }

        ///<summary>Creates a runtime holding the catalogue's templates.</summary>
        public TdmRuntime CreateRuntime(CreateRuntimeContext context)
        {
            if (!File.Exists(TemplatesFile))
            {
                throw new ApplicationException("BuildCacheException: no form catalogue at " + TemplatesFile);
            }

            XElement catalogue = XDocument.Load(TemplatesFile).Root;
            Runtime runtime = new Runtime { Catalogue = catalogue, Info = new TdmRuntime(Guid.NewGuid().ToString("N")) { TaxYear = (string)catalogue.Attribute("taxYear") } };
            foreach (XElement group in catalogue.Elements("group"))
            {
                GroupTemplate template = new GroupTemplate
                {
                    Id = (string)group.Attribute("id"),
                    ShortName = (string)group.Attribute("shortName"),
                    ReturnType = (string)group.Attribute("returnType"),
                    TaxYear = runtime.Info.TaxYear,
                    AgencyScope = (GroupTemplate.AgencyScopeType)Enum.Parse(typeof(GroupTemplate.AgencyScopeType), (string)group.Attribute("scope") ?? "None"),
                };
                foreach (string feature in ((string)group.Attribute("features") ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    template.Features.Add((GroupTemplate.Feature)Enum.Parse(typeof(GroupTemplate.Feature), feature.Trim()));
                }

                runtime.Templates.Add(template);
            }

            myRuntimes[runtime.Info.Id] = runtime;
            return runtime.Info;
        }

        ///<summary>The engine stand-in uses no shared calculation library.</summary>
        public TKEDetails GetTKEDetails()
        {
            return new TKEDetails { IsUsingSharedLib = false, SharedLibraryVersion = string.Empty };
        }

        ///<summary>Creates a return from the group template, or reads the file the context names.</summary>
        public TaxReturnProject CreateTaxReturnProject(CreateTaxReturnProjectContext context)
        {
            Runtime runtime = GetRuntime(context.RuntimeId);
            string templateId = context.GroupTemplateId;
            IDictionary<string, string> values = null;
            string fileName = context.PersistenceName;
            if (context.RecoverContext != null && context.RecoverContext.HasRecovery)
            {
                fileName = context.RecoverContext.RecoveryFileName;
            }

            if (!string.IsNullOrEmpty(context.TaxMLData) || (context.IsTaxMLFile && !string.IsNullOrEmpty(fileName)))
            {
                XElement taxml = !string.IsNullOrEmpty(context.TaxMLData) ? XElement.Parse(context.TaxMLData) : ReadTaxML(fileName);
                templateId = (string)taxml.Attribute("template");
                values = taxml.Elements("Field").ToDictionary(f => (string)f.Attribute("key"), f => (string)f.Attribute("value"));
            }
            else if (!string.IsNullOrEmpty(fileName))
            {
                values = ReadReturnFile(fileName, out templateId);
            }

            Project project = NewProject(runtime, templateId);
            project.Info.PersistenceName = context.RecoverContext != null && context.RecoverContext.HasRecovery ? context.RecoverContext.OriginalFileName : context.PersistenceName;
            if (values != null)
            {
                foreach (KeyValuePair<string, string> value in values)
                {
                    project.Values[value.Key] = value.Value;
                }
            }

            return project.Info;
        }

        ///<summary>Writes the return to the context's file; an empty name only checks the return exists.</summary>
        public TaxReturnProject PersistTaxReturnProject(PersistTaxReturnProjectContext context)
        {
            Project project = GetProject(context);
            if (string.IsNullOrEmpty(context.PersistenceName))
            {
                return project.Info;
            }

            try
            {
                if (context.IsTaxMLFile)
                {
                    new XElement("TaxML", new XAttribute("template", project.Template.Id),
                        project.Values.Select(v => new XElement("Field", new XAttribute("key", v.Key), new XAttribute("value", v.Value)))).Save(context.PersistenceName);
                }
                else
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine(FileHeader).Append("TEMPLATE=").AppendLine(project.Template.Id);
                    foreach (KeyValuePair<string, string> value in project.Values)
                    {
                        sb.Append(value.Key).Append('=').AppendLine(Escape(value.Value));
                    }

                    File.WriteAllText(context.PersistenceName, sb.ToString());
                }
            }
            catch (UnauthorizedAccessException e)
            {
                throw TaxDataModelErrors.Create(ExceptonCodes.ReadOnlyFile, e.Message, e);
            }
            catch (IOException e) when (TaxDataModelErrors.IsDiskFull(e))
            {
                throw TaxDataModelErrors.Create(ExceptonCodes.DiskFull, e.Message, e);
            }

            if (!context.IsRecoveryFile)
            {
                project.Info.PersistenceName = context.PersistenceName;
                project.Info.Dirty = false;
                TaxReturnService.Instance.AddReturn(context.PersistenceName, project.Template.Id);
            }

            return project.Info;
        }

        public void DeleteTaxReturnProject(TaxReturnProjectContext context)
        {
            Runtime runtime;
            if (context.RuntimeId != null && myRuntimes.TryGetValue(context.RuntimeId, out runtime) && context.TaxReturnProjectId != null)
            {
                Project project;
                if (runtime.Projects.TryGetValue(context.TaxReturnProjectId, out project))
                {
                    runtime.Projects.Remove(context.TaxReturnProjectId);
                    if (ReferenceEquals(project.Info, myActiveTaxReturnProject))
                    {
                        myActiveTaxReturnProject = null;
                    }
                }
            }
        }

        public string GetFormFieldValue(string formId, string fieldId, int elementIndex)
        {
            return GetFormFieldValue(formId, fieldId, 0, elementIndex);
        }

        public string GetFormFieldValue(string formId, string fieldId, int copyIndex, int elementIndex)
        {
            Project project = Find(myActiveTaxReturnProject);
            string value = null;
            if (project != null)
            {
                project.Values.TryGetValue(Key(formId, copyIndex, fieldId, elementIndex), out value);
            }

            return value ?? string.Empty;
        }

        public void SetFormFieldValue(string formId, string fieldId, int elementIndex, string value)
        {
            Project project = Find(myActiveTaxReturnProject);
            if (project == null)
            {
                throw new InvalidOperationException("No active tax return");
            }

            SetValue(project, Key(formId, 0, fieldId, elementIndex), value);
            RaiseCalcsComplete(project, formId);
        }

        public IDictionary<string, string> GetFieldValues(TaxReturnProjectContext context)
        {
            return new Dictionary<string, string>(GetProject(context).Values);
        }

        public void SetFieldValues(TaxReturnProjectContext context, IDictionary<string, string> values)
        {
            Project project = GetProject(context);
            foreach (KeyValuePair<string, string> value in values)
            {
                SetValue(project, value.Key, value.Value);
            }

            RaiseCalcsComplete(project, null);
        }

        ///<summary>Finds the formset whose attribute key has the value and gives another of its attributes.</summary>
        public string GetFormsetInfoMapValue(string key, string value, string attribute)
        {
            Runtime runtime = ActiveRuntime != null && myRuntimes.ContainsKey(ActiveRuntime.Id) ? myRuntimes[ActiveRuntime.Id] : null;
            if (runtime == null)
            {
                return null;
            }

            XElement formset = runtime.Catalogue.Elements("formset").FirstOrDefault(f => (string)f.Attribute(key) == value);
            return formset != null ? (string)formset.Attribute(attribute) : null;
        }

        ///<summary>Reads the names from the taxpayer information form (INFOWKS).</summary>
        public TaxPayerInfo GetTaxPayer(TaxReturnProjectContext context)
        {
            Project project = GetProject(context);
            TaxPayerInfo info = new TaxPayerInfo { Payee = new TaxPayerInfo.TaxPayee { Template = project.Template } };
            string[][] people = { new[] { "TPFNAME", "TPLNAME" }, new[] { "SPFNAME", "SPLNAME" } };
            for (int i = 0; i < people.Length; i++)
            {
                string first = Value(project, Key("INFOWKS", 0, people[i][0], 0));
                string last = Value(project, Key("INFOWKS", 0, people[i][1], 0));
                if (i == 0 || !string.IsNullOrEmpty(first) || !string.IsNullOrEmpty(last))
                {
                    info.Payer.Add(new TaxPayerInfo.TaxPayer { FirstName = first, LastName = last, BusinessName = i == 0 ? Value(project, Key("INFOWKS", 0, "BUSNAME", 0)) : null });
                }
            }

            return info;
        }

        ///<summary>One status per group copy; the e-file fields are EFILED and EFPAID of the copy's template id on FEFHDSUM.</summary>
        public IList<ReturnStatus> GetReturnStatuses(TaxReturnProjectContext context)
        {
            Project project = GetProject(context);
            List<ReturnStatus> statuses = new List<ReturnStatus>();
            foreach (ContainerCopyList group in project.Groups)
            {
                GroupTemplate template = group.Group.Template;
                statuses.Add(new ReturnStatus
                {
                    Template = template,
                    EFiled = Value(project, Key("FEFHDSUM", 0, "EFILED" + template.Id, 0)) == "1",
                    EFiledPaid = Value(project, Key("FEFHDSUM", 0, "EFPAID" + template.Id, 0)) == "1",
                    IsPaidIncluded = (template.AgencyScope & GroupTemplate.AgencyScopeType.Federal) == GroupTemplate.AgencyScopeType.Federal,
                });
            }

            return statuses;
        }

        public IList<GroupTemplate> EnumerateGroupTemplates(EnumerateGroupTemplatesContext context)
        {
            Runtime runtime = GetRuntime(context.RuntimeId);
            if (!string.IsNullOrEmpty(context.TaxReturnProjectId))
            {
                Project project = GetProject(new TaxReturnProjectContext(context.RuntimeId, context.TaxReturnProjectId));
                return project.Groups.Select(g => g.Group.Template).ToList();
            }

            return new List<GroupTemplate>(runtime.Templates);
        }

        public IList<ContainerCopyList> EnumerateContainerCopies(EnumerateContainerCopiesContext context)
        {
            Project project = GetProject(context);
            return context.Primary ? project.Groups.Take(1).ToList() : new List<ContainerCopyList>(project.Groups);
        }

        ///<summary>Adds a copy of a catalogue form to the first group copy; an unknown form leaves Copy null.</summary>
        public CreateContainerCopyContext CreateContainerCopy(CreateContainerCopyContext context)
        {
            Runtime runtime = GetRuntime(context.RuntimeId);
            Project project = GetProject(context);
            XElement form = runtime.Catalogue.Descendants("form").FirstOrDefault(f => (string)f.Attribute("id") == context.ContainerTemplateId);
            if (form != null)
            {
                context.Copy = AddCopy(project, project.Groups[0], form);
                project.Info.Dirty = true;
                if (context.DynamicLinkAddress != null)
                {
                    context.IsLinked = true;
                    project.Values[context.Copy.Address + ":LINK:0"] = context.DynamicLinkAddress.CopyAddress + "|" + context.DynamicLinkAddress.FieldIndex + "|" + context.DynamicLinkAddress.ElementIndex;
                    context.QZTargetAddress = new ValueAddress { CopyAddress = context.Copy.Address };
                }
            }

            return context;
        }

        public bool RemoveContainerCopy(RemoveContainerCopyContext context)
        {
            Project project = GetProject(context);
            foreach (ContainerCopyList group in project.Groups)
            {
                ContainerCopy copy = group.Containers.FirstOrDefault(c => c.Address == context.ContainerFormAddress);
                if (copy != null)
                {
                    group.Containers.Remove(copy);
                    foreach (string key in project.Values.Keys.Where(k => k.StartsWith(copy.Address + ":", StringComparison.Ordinal) || k.StartsWith(Forms.RenderModel.FormModel.CopyKey(copy.Address) + ":", StringComparison.Ordinal)).ToList())
                    {
                        project.Values.Remove(key);
                    }

                    project.Info.Dirty = true;
                    ContainerCopyRemoved?.Invoke(this, new ContainerCopyEventArgs(copy));
                    return true;
                }
            }

            return false;
        }

        ///<summary>Gives the supporting-details worksheet of a field, creating it the first time.</summary>
        public ItemizationDisplayEventArgs CreateItemization(ItemizationDisplayEventArgs args)
        {
            Project project = Find(myActiveTaxReturnProject);
            if (project == null || args == null || string.IsNullOrEmpty(args.FormAddress))
            {
                return null;
            }

            string link = args.FormAddress + "|" + args.FieldIndex + "|" + args.ElementIndex;
            string address = project.Values.Where(v => v.Key.EndsWith(":ITEMIZEFOR:0", StringComparison.Ordinal) && v.Value == link).Select(v => v.Key.Substring(0, v.Key.Length - ":ITEMIZEFOR:0".Length)).FirstOrDefault();
            if (address == null)
            {
                ContainerCopy copy = AddCopy(project, project.Groups[0], new XElement("form", new XAttribute("id", ItemizationFormId), new XAttribute("name", "Supporting Details")));
                project.Values[copy.Address + ":ITEMIZEFOR:0"] = link;
                project.Info.Dirty = true;
                address = copy.Address;
            }

            return new ItemizationDisplayEventArgs { FormAddress = address };
        }

        internal static string Key(string formId, int copyIndex, string fieldId, int elementIndex)
        {
            return (copyIndex > 0 ? formId + "#" + copyIndex : formId) + ":" + fieldId + ":" + elementIndex;
        }

        private static string Escape(string value)
        {
            return (value ?? string.Empty).Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        private static string Unescape(string value)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] == '\\' && i + 1 < value.Length)
                {
                    char c = value[++i];
                    sb.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else
                {
                    sb.Append(value[i]);
                }
            }

            return sb.ToString();
        }

        ///<summary>Reads a return file; anything else is reported as the legacy reader's common exception.</summary>
        private static IDictionary<string, string> ReadReturnFile(string fileName, out string templateId)
        {
            string[] lines;
            try
            {
                lines = File.ReadAllLines(fileName);
            }
            catch (UnauthorizedAccessException e)
            {
                throw TaxDataModelErrors.Create(ExceptonCodes.ReadOnlyFile, e.Message, e);
            }
            catch (IOException e)
            {
                throw TaxDataModelErrors.Create(ExceptonCodes.Helper_Xamlet_Common_CommonException_Code, e.Message, e);
            }

            if (lines.Length < 2 || lines[0] != FileHeader || !lines[1].StartsWith("TEMPLATE=", StringComparison.Ordinal))
            {
                throw TaxDataModelErrors.Create(ExceptonCodes.Helper_Xamlet_Common_CommonException_Code, "Not a tax return file: " + fileName, null);
            }

            templateId = lines[1].Substring("TEMPLATE=".Length);
            Dictionary<string, string> values = new Dictionary<string, string>();
            for (int i = 2; i < lines.Length; i++)
            {
                int eq = lines[i].IndexOf('=');
                if (eq > 0)
                {
                    values[lines[i].Substring(0, eq)] = Unescape(lines[i].Substring(eq + 1));
                }
            }

            return values;
        }

        private static XElement ReadTaxML(string fileName)
        {
            try
            {
                return XDocument.Load(fileName).Root;
            }
            catch (Exception e) when (e is IOException || e is System.Xml.XmlException)
            {
                throw TaxDataModelErrors.Create(ExceptonCodes.Helper_Xamlet_Common_CommonException_Code, e.Message, e);
            }
        }

        private Project NewProject(Runtime runtime, string templateId)
        {
            GroupTemplate template = runtime.Templates.FirstOrDefault(t => t.Id == templateId);
            if (template == null)
            {
                throw TaxDataModelErrors.Create(ExceptonCodes.TemplateNotFound, "Group template not found: " + templateId, null);
            }

            Project project = new Project { Template = template, Info = new TaxReturnProject { Id = Guid.NewGuid().ToString("N"), RuntimeId = runtime.Info.Id, PersistenceName = string.Empty } };
            ContainerCopyList group = new ContainerCopyList { Group = new GroupCopy { Address = template.Id + "_1", Template = template } };
            project.Groups.Add(group);
            XElement groupElement = runtime.Catalogue.Elements("group").First(g => (string)g.Attribute("id") == templateId);
            foreach (XElement form in groupElement.Elements("form"))
            {
                AddCopy(project, group, form);
            }

            runtime.Projects[project.Info.Id] = project;
            return project;
        }

        private static ContainerCopy AddCopy(Project project, ContainerCopyList group, XElement form)
        {
            string formId = (string)form.Attribute("id");
            int number = group.Containers.Where(c => c.TemplateId == formId).Select(c => int.Parse(c.Address.Substring(c.Address.LastIndexOf('/') + 1))).DefaultIfEmpty(0).Max() + 1;
            ContainerCopy copy = new ContainerCopy
            {
                TemplateId = formId,
                Address = group.Group.Address + "/" + formId + "/" + number,
                ShortName = number > 1 ? (string)form.Attribute("name") + " (" + number + ")" : (string)form.Attribute("name"),
                Type = (string)form.Attribute("type") == "backdrop" ? ContainerCopy.ContainerType.TaxBackdrop : ContainerCopy.ContainerType.Form,
            };
            group.Containers.Add(copy);
            return copy;
        }

        private static void SetValue(Project project, string key, string value)
        {
            string old;
            project.Values.TryGetValue(key, out old);
            if (old != value)
            {
                project.Values[key] = value;
                project.Info.Dirty = true;
            }
        }

        private static string Value(Project project, string key)
        {
            string value;
            return project.Values.TryGetValue(key, out value) ? value : string.Empty;
        }

        private void RaiseCalcsComplete(Project project, string formId)
        {
            foreach (ContainerCopy copy in project.Groups.SelectMany(g => g.Containers).Where(c => formId == null || c.TemplateId == formId))
            {
                CalcsCompleteOnContainer?.Invoke(this, new ContainerCopyEventArgs(copy));
            }

            CalcsComplete?.Invoke(this, EventArgs.Empty);
        }

        private Runtime GetRuntime(string runtimeId)
        {
            Runtime runtime;
            if (runtimeId == null || !myRuntimes.TryGetValue(runtimeId, out runtime))
            {
                throw new ArgumentException("Unknown runtime: " + runtimeId);
            }

            return runtime;
        }

        private Project GetProject(TaxReturnProjectContext context)
        {
            Project project;
            if (context.TaxReturnProjectId == null || !GetRuntime(context.RuntimeId).Projects.TryGetValue(context.TaxReturnProjectId, out project))
            {
                throw new ArgumentException("Unknown tax return: " + context.TaxReturnProjectId);
            }

            return project;
        }

        private Project Find(TaxReturnProject taxReturn)
        {
            Runtime runtime;
            Project project;
            if (taxReturn != null && taxReturn.RuntimeId != null && myRuntimes.TryGetValue(taxReturn.RuntimeId, out runtime)
                && runtime.Projects.TryGetValue(taxReturn.Id, out project))
            {
                return project;
            }

            return null;
        }
    }
}
