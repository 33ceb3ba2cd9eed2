/*
 * Backs the continue-W21099 panel. It narrows the presenter's existing returns to those whose
 * TemplateId equals TemplateIdConfig.TemplateIdW21099 and exposes a bindable visibility flag.
 */
namespace Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.SmallBiz
{
    using System.Collections.Generic;
    using Intuit.Dalvevik.Quaroria.Service.TaxDataModel;

    public class ContinueW21099PanelViewModel : FileListSmallBizBaseViewModel
    {
        public ContinueW21099PanelViewModel()
        {
        }

        public ContinueW21099PanelViewModel(TaxReturnPresenter taxReturnPresenter)
        {
            this.taxReturnPresenter = taxReturnPresenter;
        }

        private bool myContinueW21099PanelVisibility;

        public bool ContinueW21099PanelVisibility
        {
            get
            {
                return myContinueW21099PanelVisibility;
            }
            set
            {
                myContinueW21099PanelVisibility = value;
                OnPropertyChanged("ContinueW21099PanelVisibility");
            }
        }

        /// <summary>
        /// A new list is built on each call, and the presenter's list is left untouched. When no
        /// return matches, an empty list is returned.
        /// </summary>
        protected override IList<ReturnInfo> GetExistingReturns()
        {
            var returns = taxReturnPresenter.GetExistingReturns();
            
            IList<ReturnInfo> smallBizReturns = new List<ReturnInfo>();
            foreach (ReturnInfo ri in returns)
            {
                if (ri.TemplateId == TemplateIdConfig.TemplateIdW21099)
                    smallBizReturns.Add(ri);
            }

            return smallBizReturns;
        }
    }
}
