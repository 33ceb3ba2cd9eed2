using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
    /// <summary>
    /// Joins the plain commands to WPF's re-query of command state. Where WPF cannot load (Mono)
    /// the handler is simply not joined, so the plain classes that call this still run.
    /// </summary>
    internal static class CommandRequery
    {
        public static void Add(EventHandler handler)
        {
            try
            {
                AddToCommandManager(handler);
            }
            catch (Exception)
            {
            }
        }

        public static void Remove(EventHandler handler)
        {
            try
            {
                RemoveFromCommandManager(handler);
            }
            catch (Exception)
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AddToCommandManager(EventHandler handler)
        {
            CommandManager.RequerySuggested += handler;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RemoveFromCommandManager(EventHandler handler)
        {
            CommandManager.RequerySuggested -= handler;
        }
    }
}
