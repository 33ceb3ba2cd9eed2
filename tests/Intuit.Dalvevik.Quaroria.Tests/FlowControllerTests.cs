/*
 * Gets ClearScript flow controllers from the FlowController factory and checks how init errors,
 * non-string replies and disposal are reported. Start loads flowjo.js from the fuego folder unless
 * a script is passed, and it requires Init to succeed.
 */
using System;
using System.IO;
using Intuit.Dalvevik.Quaroria.Fuego.Interfaces.FlowController;
using Intuit.Dalvevik.Quaroria.Fuego.Player.Interface;
using Intuit.Dalvevik.Quaroria.WinFlowController;
using Intuit.Dalvevik.Tests;
using Xunit;

namespace Intuit.Dalvevik.Quaroria.Tests
{
    /// <summary>
    /// The flow controller as the factory hands it out, running the stand-in flow script in V8.
    /// </summary>
    public class FlowControllerTests
    {
        private static readonly string Folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "fuego");

        private static IFuegoPlayerFlowController Start(string script = null)
        {
            var controller = FlowController.Instance.GetFlowController(FlowControllersTypes.ClearScript, script ?? File.ReadAllText(Path.Combine(Folder, "flowjo.js")));
            Assert.True(controller.Init().Success);
            return controller;
        }

        [V8Fact]
        public void InitFailuresAndNonStringRepliesAreReportedWithTheirCodes()
        {
            // An Auditor controller with an empty script throws ArgumentException from Init rather
            // than a coded exception.
            Assert.Throws<ArgumentException>(() => FlowController.Instance.GetFlowController(FlowControllersTypes.Auditor, "").Init());

            var broken = FlowController.Instance.GetFlowController(FlowControllersTypes.ClearScript, "var EMC = ;");
            // A script that does not parse fails Init with code 90002.
            Assert.Equal(90002, Assert.Throws<FlowControllerServiceOperationException>(() => broken.Init()).Code);

            // The EMC object defines setTraceCallback, subscribe and startFlow, which is enough
            // for Init to succeed. Because startFlow returns a number, StartFlow fails with 90001.
            var numeric = Start("var EMC = { setTraceCallback: function () {}, subscribe: function () {}, startFlow: function () { return 1; } };");
            Assert.Equal(90001, Assert.Throws<FlowControllerServiceOperationException>(() => numeric.StartFlow()).Code);
        }

        [V8Fact]
        public void ADisposedControllerAnswersWithTheDisposeError()
        {
            var controller = Start();
            ((IDisposable)controller).Dispose();

            // After Dispose, StartFlow returns this JSON error string instead of throwing.
            Assert.Equal("{\"status\":\"error\",\"message\":\"flowjo disposed\"}", controller.StartFlow());
        }
    }
}
