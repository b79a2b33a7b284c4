/*
 * Holds bindable state: an old, new and current string value, plus a count and a task that yields
 * a count.
 */
using PostSharp.Patterns.Model;
using Shared.ViewModel;
using System.Threading.Tasks;

namespace GARDENOR.ViewModel {
    /// <summary>
    /// The PostSharp aspect adds change notifications to these plain setters, so bindings update
    /// without explicit raise calls.
    /// </summary>
    [NotifyPropertyChanged]
    class GTCustomViewModel : GTBindableBaseNoValidation {
        private string _newValue;
        public string NewValue { get => _newValue; set => _newValue = value; }
        private string _oldValue;
        public string OldValue { get => _oldValue; set => _oldValue = value; }
        private long _startCount;
        public long StartCount { get => _startCount; set => _startCount = value; }
        /// <summary>
        /// Nothing here copies this task's result into StartCount.
        /// </summary>
        private Task<long> _startCountTask;
        public Task<long> StartCountTask { get => _startCountTask; set => _startCountTask = value; }
        private string _value;
        public string Value { get => _value; set => _value = value; }
    }
}
