/*
 * View model for a single text input field. It loads the bound value from the data manager when
 * constructed, exposes it as TextData for binding, and reports which template variant to use.
 * Multiline modifiers on the asset set MinLines and MaxLines, and those values decide between the
 * multiline and the ordinary input template, while a secret modifier selects the secret template.
 * Width comes from layout configuration, capped by the declared maximum length.
 * IsRequiredFieldMissing validates the current text and broadcasts a screen-validation event when
 * it fails.
 */
using System.Windows.Controls;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Config;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.EventArguments;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Core.Fondation;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Templates;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Quaroria.Fuego.Player.VisualTemplates.FieldsTemplates
{
    public class InputFieldTemplateVM : FieldTemplateBaseVM, IAssetVisualTemplate, IRequiredFieldAsset
    {
        private readonly AssetTemplateTypes assetTemplateType = AssetTemplateTypes.InputField;

        private IInputAsset inputAsset;
        private int minLines = 1;
        private int maxLines = 1;
        public int MinLines
        {
            get { return minLines; }
        }

        public int MaxLines
        {
            get { return maxLines; }
        }
        private bool Dirty;
        private string myTextData;
        private INavigationManager myNavigationManagerValue;

        /// <summary>
        /// SetMaxLinesAndMinLines runs before anything reads the Type getter, which depends on
        /// MaxLines. The navigation manager and the initial text are set only when DataManager is
        /// non-null, otherwise TextData starts out null.
        /// </summary>
        public InputFieldTemplateVM(IInputAsset inputAsset, INavigationManager navManager, IDataManager dataManager, IList<IModifier> modifiers)
            : base(inputAsset, dataManager, navManager, modifiers, null)
        {
            this.inputAsset = inputAsset;
            SetMaxLinesAndMinLines();
            if (DataManager != null)
            {
                NavigationManagerValue = navManager;
                myTextData = DataManager.GetDataValue(inputAsset.Binding);
            }
        }

        /// <summary>
        /// For each input modifier whose value is multiline and whose MaxLines string is not empty,
        /// MaxLines is parsed into maxLines and minLines becomes half of it by integer division.
        /// For example, "6" gives 6 and 3, and "5" gives 5 and 2. An unparsable value makes
        /// TryParse store 0, which resets both to 1. When there are several such modifiers, the
        /// last one wins.
        /// </summary>
        private void SetMaxLinesAndMinLines()
        {
            if (inputAsset != null && inputAsset.Modifiers != null && inputAsset.Modifiers.Count > 0)
            {
                foreach (IInputModifier modifier in inputAsset.Modifiers)
                {
                    if (modifier.Type.ToLower() == "input" && modifier.Value.ToLower() == "multiline" && !string.IsNullOrEmpty(modifier.MaxLines))
                    {
                        int.TryParse(modifier.MaxLines, out maxLines);
                        if (maxLines > 1)
                        {
                            minLines = maxLines / 2;
                        }
                        else
                        {
                            maxLines = minLines = 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The setter marks the field dirty and raises the TextData change notification. It
        /// performs no validation itself, which happens when IsRequiredFieldMissing is read.
        /// </summary>
        public string TextData
        {
            get
            {
                return myTextData;
            }
            set
            {
                try
                {
                    Dirty = true;
                    myTextData = value;
                }
                catch (System.ArgumentException ex)
                {
                    myTextDataValidationError = ex.Message;
                }
                OnPropertyChanged("TextData");
            }
        }

        public INavigationManager NavigationManagerValue
        {
            get
            {
                return myNavigationManagerValue;
            }
            set
            {
                myNavigationManagerValue = value;
                OnPropertyChanged("NavigationManagerValue");
            }
        }

        string myTextDataValidationError;
        public string TextDataValidationError
        {
            get
            {
                return myTextDataValidationError;
            }

            set
            {
                myTextDataValidationError = value;
            }
        }

        public string Error
        {
            get { return null; }
        }

        public void SetValidationErrorMessage(string message)
        {
            myTextDataValidationError = message;
        }

        /// <summary>
        /// Scans the modifiers in order and returns on the first input modifier whose value is
        /// secret, or multiline with MaxLines above 1. A multiline modifier with MaxLines of 1 is
        /// passed over and the scan continues, and if nothing matches the result is InputField.
        /// </summary>
        AssetTemplateTypes IAssetVisualTemplate.Type
        {
            get
            {
                if (inputAsset != null && inputAsset.Modifiers != null && inputAsset.Modifiers.Count > 0)
                {
                    foreach (IInputModifier modifier in inputAsset.Modifiers)
                    {
                        if (modifier.Type.ToLower() == "input")
                        {
                            switch (modifier.Value.ToLower())
                            {
                                case "secret":
                                    return AssetTemplateTypes.SecretField;
                                case "multiline":
                                    if (MaxLines > 1)
                                    {
                                        return AssetTemplateTypes.MultiLineInputField;
                                    }
                                    break;
                            }
                        }
                    }
                }
                return AssetTemplateTypes.InputField;
            }
        }

        public double? FieldWidth
        {
            get
            {
                return GetWidthFromConfig();
            }
        }

        /// <summary>
        /// Reads the configured width for this asset type, parent stack, bound data type and
        /// columns, then caps it at MaxLength times 1.7. For example, a width of 200 with MaxLength
        /// 50 gives 85, while MaxLength 200 gives a cap of 340 and 200 stays. A missing or
        /// unparsable config width leaves 0, and because the cap only lowers it, the result is then
        /// null.
        /// </summary>
        private double? GetWidthFromConfig()
        {
            if (inputAsset == null)
            {
                return null;
            }
            var width = 0.0;

            var dataType = DataManager.GetDataType(inputAsset.Binding);
            var dataTypeString = dataType == null ? null : dataType.Type;

            var configWidthValue = LayoutConfigManager.GetRenderingInformation(inputAsset.Type, inputAsset.ParentAssetStack, dataTypeString, "width", inputAsset.Columns);
            if (configWidthValue != null)
            {
                double.TryParse(configWidthValue.ToString(), out width);
            }
            if (inputAsset.MetaData != null && inputAsset.MetaData.MaxLength != 0)
            {
                var maxLengthwidth = inputAsset.MetaData.MaxLength * 1.7;
                if (maxLengthwidth < width)
                {
                    width = maxLengthwidth;
                }
            }
            if (width == 0)
            {
                return null;
            }

            return width;
        }

        public bool IsRequiredFieldMissing
        {
            get
            {
                if (inputAsset == null)
                    return false;
                // Validation runs on every read of this property, so each failing read publishes
                // another ScreenValidation event carrying the binding and the data manager's
                // message.
                var result = DataManager.ValidateDataVal(inputAsset.Binding, TextData);
                if (!result.Status)
                {
                    EventBroadcaster.Instance.Publish(BroadcasterConstants.ScreenValidation, this, new RequiredFieldValidationEventArgs()
                    {
                        Binding = inputAsset.Binding,
                        ErrorMessage = result.Content
                    });
                    return true;
                }
                return false;
            }
        }
    }
}
