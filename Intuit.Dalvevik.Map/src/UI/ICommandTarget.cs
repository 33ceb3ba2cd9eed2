using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Map.UI
{
    /// <summary>
    /// Something that carries out commands named by key (menu items, keys, toolbar buttons).
    /// </summary>
    public interface ICommandTarget
    {
        bool CanExecute(string messageKey, EventArgs args);

        /// <summary>
        /// Answers whether the command was handled.
        /// </summary>
        bool Execute(string messageKey, EventArgs args);
    }

    /// <summary>
    /// The global command targets, asked when no focused view takes a command.
    /// </summary>
    public static class CommandTargetManager
    {
        private static readonly List<ICommandTarget> sTargets = new List<ICommandTarget>();

        /// <summary>
        /// The controller of the screen in front, which takes the commands meant for that screen
        /// (help for it) whether or not it says it can. It is kept apart from the global targets,
        /// because a view falls back to them.
        /// </summary>
        public static ICommandTarget Front { get; set; }

        public static void Register(ICommandTarget target)
        {
            lock (sTargets)
            {
                if (target != null && !sTargets.Contains(target))
                {
                    sTargets.Add(target);
                }
            }
        }

        /// <summary>
        /// True when any registered target can execute the command.
        /// </summary>
        public static bool CanExecute(string messageKey, EventArgs args)
        {
            foreach (ICommandTarget target in Targets())
            {
                if (target.CanExecute(messageKey, args))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The first target, in order of registration, that can execute the command executes it;
        /// answers its result, or false when no target can.
        /// </summary>
        public static bool Execute(string messageKey, EventArgs args)
        {
            foreach (ICommandTarget target in Targets())
            {
                if (target.CanExecute(messageKey, args))
                {
                    return target.Execute(messageKey, args);
                }
            }
            return false;
        }

        private static ICommandTarget[] Targets()
        {
            lock (sTargets)
            {
                return sTargets.ToArray();
            }
        }
    }
}
