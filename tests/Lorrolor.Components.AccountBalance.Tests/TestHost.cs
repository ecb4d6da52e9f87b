using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Lorrolor.Core;
using Lorrolor.Utils;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Lorrolor.Components.AccountBalance.Tests
{
    /// <summary>
    /// What the host hands the module in the tests: the tests' ledger for the FA6 server replacement,
    /// a dispatcher that runs at once and a message box that records what it is asked to show.
    /// </summary>
    internal static class TestHost
    {
        /// <summary>
        /// This is shared by every test, so tests clear it before asserting on it.
        /// </summary>
        public static readonly RecordingMessageBox Messages = new RecordingMessageBox();

        /// <summary>
        /// Runs when the assembly loads, before any test touches the service or the resolver.
        /// </summary>
        [ModuleInitializer]
        internal static void Start()
        {
            // The ledger is read from the test output folder.
            Environment.SetEnvironmentVariable("LORROLOR_FA6_LEDGER", Path.Combine(AppContext.BaseDirectory, "ledger.xml"));
            Resolver.Default.Register<IDispatcher>(new ImmediateDispatcher());
            Resolver.Default.Register<IMessageBox>(Messages);
        }
    }

    internal sealed class ImmediateDispatcher : IDispatcher
    {
        /// <summary>
        /// Runs the delegate on the calling thread. DynamicInvoke wraps thrown exceptions in
        /// TargetInvocationException.
        /// </summary>
        public object Invoke(Delegate method, params object[] args)
        {
            return method.DynamicInvoke(args);
        }

        public void BeginInvoke(Delegate method, params object[] args)
        {
            // Posted work finishes before the call returns, so tests can assert right after.
            method.DynamicInvoke(args);
        }

        public void BeginInvoke(DispatcherPriority priority, Delegate method, params object[] args)
        {
            method.DynamicInvoke(args);
        }
    }

    internal sealed class RecordingMessageBox : IMessageBox
    {
        public readonly List<string> Shown = new List<string>();

        public MessageBoxResult Show(string message, string caption, MessageBoxButton button = MessageBoxButton.OK,
            MessageBoxImage icon = MessageBoxImage.None, MessageBoxResult defaultResult = MessageBoxResult.OK)
        {
            // Recorded as "caption: message", which is the form the tests compare. Every prompt is
            // answered OK.
            Shown.Add(caption + ": " + message);
            return MessageBoxResult.OK;
        }
    }
}
