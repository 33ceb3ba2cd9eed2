using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Quaroria.Service.Outline
{
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "intuit:tax:easystep:status")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("EasyStepStatus", Namespace = "intuit:tax:easystep:status", IsNullable = false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class EZStepStatus
    {
        private CurrentFormsets currentFormsetField;

        private FederalFormsetStatus federalStatusField;

        private List<StateFormsetStatus> stateStatusField = new List<StateFormsetStatus>();

        public EZStepStatus()
        {
        }

        public EZStepStatus(bool initialize)
        {
            if (initialize)
            {
                CurrentFormset = new CurrentFormsets();
                CurrentFormset.CurrentTypeSpecified = false;
            }
        }

        /// <remarks/>
        public CurrentFormsets CurrentFormset
        {
            get
            {
                return this.currentFormsetField;
            }
            set
            {
                this.currentFormsetField = value;
            }
        }

        /// <remarks/>
        public FederalFormsetStatus FederalStatus
        {
            get
            {
                return this.federalStatusField;
            }
            set
            {
                this.federalStatusField = value;
            }
        }

        public void SetCurrentFormsetId(string formsetId, bool isFederal)
        {
            if (CurrentFormset == null)
            {
                CurrentFormset = new CurrentFormsets();
            }

            CurrentFormset.SetStatus(formsetId, isFederal);
        }

        [System.Xml.Serialization.XmlIgnore()]
        public string LastFormsetId
        {
            get
            {
                if (CurrentFormset == null)
                {
                    return null;
                }
                else
                {
                    return CurrentFormset.LastFormsetId;
                }
            }
        }

        public bool WasRunningEasyStep(string formsetId)
        {
            bool wasRunning = true;
            if (FederalStatus != null && FederalStatus.FormsetId.Equals(formsetId))
            {
                wasRunning = FederalStatus.RunningEasyStep;
            }
            else
            {
                StateFormsetStatus stateStatus = FindState(formsetId);
                if (stateStatus != null)
                {
                    wasRunning = stateStatus.RunningEasyStep;
                }
            }

            return wasRunning;
        }

        public void SetRunningEasyStep(bool running, string formsetId)
        {
            if (FederalStatus != null && FederalStatus.FormsetId.Equals(formsetId))
            {
                FederalStatus.RunningEasyStep = running;
            }
            else
            {
                if (StateStatus != null && StateStatus.Length > 0)
                {
                    foreach ( StateFormsetStatus stateStatus in StateStatus)
                    {
                        if ( stateStatus.FormsetId.Equals(formsetId))
                        {
                            stateStatus.RunningEasyStep = running;
                            break;
                        }
                    }
                }
            }
        }

        public bool HasStates
        {
            get
            {
                return (StateStatus != null && StateStatus.Length > 0);
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("StateStatus")]
        public StateFormsetStatus[] StateStatus
        {
            get
            {
                if (this.stateStatusField != null)
                    return this.stateStatusField.ToArray();
                else
                    return null;
            }
            set
            {
                this.stateStatusField = value == null ? null : new List<StateFormsetStatus>(value);
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public List<StateFormsetStatus> StateStatusList
        {
            get
            {
                return this.stateStatusField;
            }
        }

        public StateFormsetStatus FindState(string formsetId)
        {
            StateFormsetStatus foundState = null;
            if (HasStates)
            {
                foreach (StateFormsetStatus stateStatus in StateStatus)
                {
                    if (stateStatus.FormsetId.Equals(formsetId))
                    {
                        foundState = stateStatus;
                        break;
                    }
                }
            }

            return foundState;
        }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "intuit:tax:easystep:status")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CurrentFormsets
    {
        private string federalField;

        private string stateField;

        private FormsetTypes currentTypeField;

        private bool currentTypeFieldSpecified;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Federal
        {
            get
            {
                return this.federalField;
            }
            set
            {
                this.federalField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string State
        {
            get
            {
                return this.stateField;
            }
            set
            {
                this.stateField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public FormsetTypes CurrentType
        {
            get
            {
                return this.currentTypeField;
            }
            set
            {
                this.currentTypeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CurrentTypeSpecified
        {
            get
            {
                return this.currentTypeFieldSpecified;
            }
            set
            {
                this.currentTypeFieldSpecified = value;
            }
        }

        public void SetStatus(string formsetId, bool isFederal)
        {
            CurrentTypeSpecified = true;
            CurrentType = isFederal ? FormsetTypes.Federal : FormsetTypes.State; 

            switch (CurrentType)
            {
                case FormsetTypes.Federal:
                    Federal = formsetId;
                    break;
                case FormsetTypes.State:
                    State = formsetId;
                    break;
                default:
                    break;
            }
        }

        public string LastFormsetId
        {
            get
            {
                if (CurrentType == FormsetTypes.None)
                {
                    return null;
                }
                else if (CurrentType == FormsetTypes.Federal)
                {
                    return Federal;
                }
                else
                {
                    return State;
                }
            }
        }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "intuit:tax:easystep:status")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FederalFormsetStatus))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(StateFormsetStatus))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class FormsetStatus
    {
        private EasyLocation currentLocationField;

        private string formsetIdField;

        private bool filedField;

        private bool runningEasyStepField;

        public FormsetStatus()
        {
            this.filedField = false;
            this.runningEasyStepField = true;
        }

        /// <remarks/>
        public EasyLocation CurrentLocation
        {
            get
            {
                return this.currentLocationField;
            }
            set
            {
                this.currentLocationField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string FormsetId
        {
            get
            {
                return this.formsetIdField;
            }
            set
            {
                this.formsetIdField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Filed
        {
            get
            {
                return this.filedField;
            }
            set
            {
                this.filedField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool RunningEasyStep
        {
            get
            {
                return this.runningEasyStepField;
            }
            set
            {
                this.runningEasyStepField = value;
            }
        }

        public FormsetStatus(string mapId, string entryId, string formsetId)
        {
            CurrentLocation = new EasyLocation(mapId, entryId);
            FormsetId = formsetId;
            RunningEasyStep = true;
        }

        public void UpdateLocation(string mapId, string entryId)
        {
            if (CurrentLocation == null)
            {
                CurrentLocation = new EasyLocation(mapId, entryId);
            } 
            else
            {
                CurrentLocation.MapId = mapId;
                CurrentLocation.EntryId = entryId;
            }
        }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "intuit:tax:easystep:status")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class StateFormsetStatus : FormsetStatus
    {
        private StatePrintChoices printChoiceField;

        public StateFormsetStatus()
        {
            this.printChoiceField = StatePrintChoices.Unknown;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(StatePrintChoices.Unknown)]
        public StatePrintChoices PrintChoice
        {
            get
            {
                return this.printChoiceField;
            }
            set
            {
                this.printChoiceField = value;
            }
        }


        public StateFormsetStatus(string mapId, string entryId, string formsetId)
            : base(mapId, entryId, formsetId)
        {
        }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "intuit:tax:easystep:status")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class FederalFormsetStatus : FormsetStatus
    {
        private FederalPrintChoices printChoiceField;

        public FederalFormsetStatus()
        {
            this.printChoiceField = FederalPrintChoices.Unknown;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(FederalPrintChoices.Unknown)]
        public FederalPrintChoices PrintChoice
        {
            get
            {
                return this.printChoiceField;
            }
            set
            {
                this.printChoiceField = value;
            }
        }

        public FederalFormsetStatus(string mapId, string entryId, string formsetId)
            : base(mapId, entryId, formsetId)
        {
        }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "intuit:tax:easystep:status")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class EasyLocation
    {
        private string mapIdField;

        private string entryIdField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string MapId
        {
            get
            {
                return this.mapIdField;
            }
            set
            {
                this.mapIdField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string EntryId
        {
            get
            {
                return this.entryIdField;
            }
            set
            {
                this.entryIdField = value;
            }
        }

        public EasyLocation()
        {
        }

        public EasyLocation(string mapId, string entryId)
        {
            MapId = mapId;
            EntryId = entryId;
        }
    }
}
