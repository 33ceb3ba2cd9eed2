/*
 * Gives the view models one data access point over the flow engine. Plain reads return strings or
 * loose values, while the write, validate, format and splice calls return SetDataValueResult. Save
 * and SetCurrentModel return only a flag.
 */
namespace Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Services
{
    using System.Collections.Generic;
    using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.Model;

    /// <summary>
    /// Reads and writes the interview's data through the flow engine.
    /// </summary>
    public interface IDataManager
    {
        string GetDataValue(string bindingKey);

        IList<IList<string>> GetSummaryDataValues(string binding, List<string> models, ISummary summary);

        SetDataValueResult SetDataValue(string bindingKey, string value);

        SetDataValueResult ValidateDataVal(string bindingKey, string value);

        SetDataValueResult FormatDataValue(string bindingKey, string value);

        SetDataValueResult FormatRawValue(string format, string value);

        bool SetCurrentModel(string model);

        string Resolve(string expression);

        string Evaluate(string expression);

        IDataType GetDataType(string bindingKey);

        SetDataValueResult DataSync(FlowRequest request);

        dynamic GetApplicability();

        /// <summary>
        /// Removes the entry at indexToRemove from the multi-input collection named by
        /// collectionRef.
        /// </summary>
        SetDataValueResult SpliceMultiInput(string collectionRef, int indexToRemove);

        object GetFuegoJSVersion();

        bool Save(FlowRequest request);

        object GetUXPlayerVersion();
    }
}
