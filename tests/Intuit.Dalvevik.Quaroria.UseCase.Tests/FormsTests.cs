/*
 * Works the forms view models and FormModel against a 1040 return held by the tax data engine.
 * Each test registers services, resolves the engine from Ioc and makes a fresh runtime and return
 * the active ones. AddForm adds a form copy through AddFormNavigationViewModel and reports the
 * address it asks to show. Enter writes a field value straight to the engine. The tests then read
 * results back through OpenFormsViewModel, FormErrorViewModel, TaxForms, CoreFormsAccessor and
 * FormModel.
 */
using System.Linq;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Quaroria.App;
using Intuit.Dalvevik.Quaroria.Service.Forms;
using Intuit.Dalvevik.Quaroria.Service.Forms.Forms;
using Intuit.Dalvevik.Quaroria.Service.Forms.Forms.ViewModel;
using Intuit.Dalvevik.Quaroria.Service.Forms.RenderModel;
using Intuit.Dalvevik.Quaroria.Service.TaxDataModel;
using Xunit;

namespace Intuit.Dalvevik.Quaroria.UseCase.Tests
{
    /// <summary>
    /// The forms' plain parts under FormsUseCaseController (which names WPF types and is followed
    /// by reading): the add-form and open-forms models, the form model the form views show and
    /// move through, the errors model, the tax history, on a 1040 return in the engine.
    /// </summary>
    public class FormsTests
    {
        private readonly ITaxDataModelService engine;
        private readonly FormModel form = new FormModel();

        public FormsTests()
        {
            ServiceRegistration.RegisterServices();
            engine = Ioc.Resolve<ITaxDataModelService>();
            engine.ActiveRuntime = engine.CreateRuntime(new CreateRuntimeContext());
            engine.ActiveTaxReturnProject = engine.CreateTaxReturnProject(new CreateTaxReturnProjectContext(engine.ActiveRuntime) { GroupTemplateId = "F2015US1040PER" });
        }

        private string AddForm(string templateId)
        {
            // The copy context is tied to the active return, so the view model adds the form
            // there.
            var add = new AddFormNavigationViewModel { ContainerCopyContext = new CreateContainerCopyContext(engine.ActiveTaxReturnProject) };
            string shown = null;
            add.ShowForm += (s, e) => shown = e.FormCopyAddress;
            add.Create(templateId);
            // Stays null when Create raises no ShowForm, as happens for an unknown template.
            return shown;
        }

        private void Enter(string address, string field, string value)
        {
            // As a form view stores a field when it loses focus.
            engine.SetFormFieldValue(FormModel.CopyKey(address), field, 0, value);
        }

        [Fact]
        public void AnAddedFormIsListedShownAndKeepsItsOwnValues()
        {
            string first = AddForm("SCHA");
            string second = AddForm("SCHA");
            // Addresses end in the form id and a copy number counted from 1 for each form.
            Assert.Equal("F2015US1040PER_1/SCHA/1", first);
            Assert.Equal("F2015US1040PER_1/SCHA/2", second);
            Assert.Null(AddForm("NOSUCHFORM"));

            var open = new OpenFormsViewModel();
            open.ForceRefresh();
            // ForceRefresh rebuilds the list, and the short name of a second copy carries its copy
            // number.
            Assert.Contains(open.Forms, c => c.Address == second && c.ShortName == "Schedule A (2)");

            Enter(first, "MEDICAL", "1200");
            Enter(second, "TAXES", "800");
            // GetFields lists "FIELD:index" for the values stored on that copy only, so each
            // schedule keeps its own entry.
            Assert.Equal(new[] { "MEDICAL:0" }, form.GetFields(first));
            Assert.Equal(new[] { "TAXES:0" }, form.GetFields(second));
        }

        [Fact]
        public void TaxHistoryListsThePriorYearValues()
        {
            engine.SetFieldValues(new TaxReturnProjectContext(engine.ActiveTaxReturnProject), new System.Collections.Generic.Dictionary<string, string> { { "TAXHIST:AGI:0", "52000" }, { "F1040:AGI:0", "1" } });
            var history = new TaxForms(null).TaxHistory;
            // TaxHistory takes only TAXHIST fields and drops the form part of the key.
            // "TAXHIST:AGI:0" becomes "AGI:0", and the F1040 value is left out.
            Assert.Equal("52000", history["AGI:0"]);
            Assert.Single(history);
            Assert.Equal("F2015US1040PER_1/TAXHIST/1", new CoreFormsAccessor().GetTaxHistoryForm());
            Assert.Equal("F2015US1040PER_1/STSUM/1", new CoreFormsAccessor().GetStateTaxSummaryForm());
        }

        [Fact]
        public void FormErrorsAreTheEmptyFieldsAndNextErrorWalksThemAcrossForms()
        {
            string info = "F2015US1040PER_1/INFOWKS/1";
            string f1040 = "F2015US1040PER_1/F1040/1";
            Enter(info, "A", "");
            Enter(info, "B", "x");
            Enter(info, "C", " ");
            Enter(f1040, "WAGES", "");

            var errors = new FormErrorViewModel();
            errors.IsExpanded = true;
            // A field with an empty or blank value is an error and a field holding text is not.
            // The errors here are A and C at indexes 0 and 2 on INFOWKS, then WAGES on F1040,
            // listed in that order.
            Assert.Equal(new[] { info + "#0", info + "#2", f1040 + "#0" }, errors.Errors.Select(e => e.CopyAddress + "#" + e.FieldIndex));

            var at = new FieldDescriptor { FormAddress = info, FieldIndex = 0 };
            // Trace from field 0: with the first flag true the step lands on field 2, the next
            // error, and with it false it lands on field 1, the next field. From field 2 there is
            // no later error, so the step gives null unless the last flag lets it wrap to field 0.
            Assert.Equal(2, form.GetFieldInDirection(info, at, 0, true, false).FieldIndex);
            Assert.Null(form.GetFieldInDirection(info, new FieldDescriptor { FormAddress = info, FieldIndex = 2 }, 0, true, false));
            Assert.Equal(0, form.GetFieldInDirection(info, new FieldDescriptor { FormAddress = info, FieldIndex = 2 }, 0, true, true).FieldIndex);
            Assert.Equal(1, form.GetFieldInDirection(info, at, 0, false, false).FieldIndex);

            var open = new OpenFormsViewModel();
            // With the first flag false and the second true, the search moves forward from INFOWKS
            // to F1040 and finds nothing past F1040. Setting the first flag wraps it back to
            // INFOWKS, and setting the second flag false searches backward.
            var next = open.FindNextCopyWithErrors(at, false, true);
            Assert.Equal(f1040, next.FormAddress);
            Assert.Equal(0, form.GetFieldInDirection(next.FormAddress, next, 0, true, false).FieldIndex);
            Assert.Null(open.FindNextCopyWithErrors(new FieldDescriptor { FormAddress = f1040 }, false, true));
            Assert.Equal(info, open.FindNextCopyWithErrors(new FieldDescriptor { FormAddress = f1040 }, true, true).FormAddress);
            var back = open.FindNextCopyWithErrors(new FieldDescriptor { FormAddress = f1040 }, false, false);
            // With 1 in place of 0, the step on the copy found backward lands on field 2, the last
            // error on INFOWKS.
            Assert.Equal(2, form.GetFieldInDirection(back.FormAddress, back, 1, true, false).FieldIndex);
        }

        [Fact]
        public void ARemovedFormLeavesTheListAndTakesItsValues()
        {
            string schedule = AddForm("SCHB");
            Enter(schedule, "INTEREST", "40");
            string removed = null;
            // The handler records the address the engine reports for a removed copy.
            engine.ContainerCopyRemoved += (s, e) => removed = e.Copy.Address;

            // As FormsUseCaseController.RemoveForm asks the engine.
            Assert.True(engine.RemoveContainerCopy(new RemoveContainerCopyContext(engine.ActiveTaxReturnProject) { ContainerFormAddress = schedule }));
            Assert.Equal(schedule, removed);
            // A second removal of the same address answers false.
            Assert.False(engine.RemoveContainerCopy(new RemoveContainerCopyContext(engine.ActiveTaxReturnProject) { ContainerFormAddress = schedule }));

            var open = new OpenFormsViewModel();
            open.ForceRefresh();
            Assert.DoesNotContain(open.Forms, c => c.Address == schedule);
            // A new Schedule B copy starts with no fields, so the removed copy's value went with
            // it.
            Assert.Empty(form.GetFields(AddForm("SCHB")));
        }
    }
}
