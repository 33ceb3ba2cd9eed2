/*
 * Declares the delegate type for handlers that receive the lifecycle controller and its startup
 * event arguments.
 */
using Intuit.Dalvevik.Quaroria.Service.Interview.Interview;
using Intuit.Dalvevik.Quaroria.UseCase.HomeBase;
using Intuit.Dalvevik.Quaroria.UseCase.HomeBase.ViewModel.SmallBiz;

namespace Intuit.Dalvevik.Quaroria.UseCase.Startup
{
    public delegate void InitializeMainHandler(LifeCycleUseCaseController sender, StartupEventArgs context);
}
