using System;
using System.Text;
using System.Threading;
using System.Windows.Threading;

namespace Shared.Threading
{
    public static class GTDispatcherHelper
    {
        /// <summary>
        ///     Gets the <see cref="Dispatcher" /> associated with the UI thread.
        /// </summary>
        public static Dispatcher? UiDispatcher { get; private set; }

        /// <summary>
        /// Skips CheckDispatcher, so calling it before Initialize throws NullReferenceException
        /// instead of the explanatory exception.
        /// </summary>
        public static DispatcherOperation CheckBeginInvokeOnUI(Action a) => UiDispatcher.BeginInvoke(a);

        /// <summary>
        ///     Initializes the <see cref="GTDispatcherHelper" />.
        ///     Call this method from the static App constructor.
        ///     Does nothing if a dispatcher with a living thread is already set.
        /// </summary>
        public static void Initialize()
        {
            // A dispatcher whose thread has ended is replaced, so a helper left over from a
            // previous UI thread does not block setup.
            if (UiDispatcher?.Thread.IsAlive == true)
                return;

            // Takes the dispatcher of the calling thread, so this must run on the UI thread.
            UiDispatcher = Dispatcher.CurrentDispatcher;
        }


        /// <summary>
        /// Afterwards RunAsync throws until Initialize is called again.
        /// </summary>
        public static void Reset()
        {
            UiDispatcher = null;
        }

        /// <summary>
        ///     Enqueues an action on the UI thread's dispatcher, where it is executed asynchronously.<para />
        ///     For additional operations on the UI thread, you can get a reference to the UI
        ///     thread dispatcher with <see cref="GTDispatcherHelper.UiDispatcher" />.
        /// </summary>
        /// <param name="action">The action that will be executed on the UI thread.</param>
        /// <exception cref="System.InvalidOperationException">The helper has not been initialized.</exception>
        public static DispatcherOperation RunAsync(Action action)
        {
            CheckDispatcher();
            return UiDispatcher.BeginInvoke(action);
        }

        private static void CheckDispatcher()
        {
            if (UiDispatcher != null)
                return;

            var builder = new StringBuilder("The DispatcherHelper is not initialized.");
            builder.AppendLine();
            builder.Append("Call GTDispatcherHelper.Initialize() in the static App constructor.");

            throw new InvalidOperationException(builder.ToString());
        }
    }
}
