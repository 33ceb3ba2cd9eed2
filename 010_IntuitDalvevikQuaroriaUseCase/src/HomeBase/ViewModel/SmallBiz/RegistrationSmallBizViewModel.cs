/*
 * Adds business fields to the registration flow. RegistrationSmallBizData holds the business name
 * and position that the form edits, and the view model fills a fixed list of positions. When
 * StoreRegData runs, the base class stores its own data first, then both business values are
 * copied into the registration presenter's user data.
 */
namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.SmallBiz
{
    using System.Collections.ObjectModel;
    using Intuit.Dalvevik.Map.UI;

    public class RegistrationSmallBizData
    {
        public RegistrationSmallBizData()
        {
            // Both values start as empty strings rather than null, so StoreRegData copies an empty
            // string for any field the user never set.
            BusinessName = string.Empty;
            Position = string.Empty;
        }

        public string BusinessName { get; set; }
        public string Position { get; set; }
    }

    class RegistrationSmallBizViewModel : RegistrationBaseViewModel
    {
        public RegistrationSmallBizViewModel(IUserControlNavigation navigation) : base(navigation)
        {
            RegSmallBizData = new RegistrationSmallBizData();
            LoadPositions();
        }

        void LoadPositions()
        {
            ObservableCollection<SimpleNameValue> list = new ObservableCollection<SimpleNameValue>();

            // The first entry is a prompt whose Value is empty; every other entry uses the same
            // text for Name and Value.
            list.Add(new SimpleNameValue { Name = "Choose...", Value = "" });
            list.Add(new SimpleNameValue { Name = "Owner", Value = "Owner" });
            list.Add(new SimpleNameValue { Name = "Co-Owner", Value = "Co-Owner" });
            list.Add(new SimpleNameValue { Name = "Partner", Value = "Partner" });
            list.Add(new SimpleNameValue { Name = "Manager", Value = "Manager" });
            list.Add(new SimpleNameValue { Name = "Office Manager", Value = "Office Manager" });
            list.Add(new SimpleNameValue { Name = "Accountant", Value = "Accountant" });
            list.Add(new SimpleNameValue { Name = "Bookkeeper", Value = "Bookkeeper" });
            list.Add(new SimpleNameValue { Name = "Admin. Assistant", Value = "Admin. Assistant" });
            list.Add(new SimpleNameValue { Name = "Secretary", Value = "Secretary" });
            list.Add(new SimpleNameValue { Name = "Other", Value = "Other" });

            Positions = list;
        }

        public ObservableCollection<SimpleNameValue> Positions { get; set; }
        public RegistrationSmallBizData RegSmallBizData { get; set; }

        internal override void StoreRegData()
        {
            base.StoreRegData();
            this.mRegPresenter.RegUserData.BusinessNameValue = this.RegSmallBizData.BusinessName;
            this.mRegPresenter.RegUserData.PositionValue = this.RegSmallBizData.Position;
        }
    }
}
