/*
 * An abstract bindable base that switches off validation: the column indexer reports no error for
 * any column, and the settings hook on property change does nothing. Derived view models get
 * PostSharp change notification without any validation.
 */
using System.Diagnostics.CodeAnalysis;
using PostSharp.Patterns.Model;

namespace Shared.ViewModel
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public abstract class GTBindableBaseNoValidation : GTBindableBase
    {
        [field:SuppressMessage("Style", "IDE0032:使用自動屬性", Justification = "<暫止>")]
        private string error;
        [SuppressMessage("Style", "IDE0032:使用自動屬性", Justification = "<暫止>")]
        public override string Error
        {
            get { return error; }
        }

        /// <summary>
        /// 實作 IDataErrorInfo 的成員
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        [SuppressMessage("Style", "IDE0060:移除不在使用中的參數", Justification = "<暫止>")]
        public override string this[string columnName]
        {
            get
            {
                // An empty string for every column means no property is ever flagged as invalid.
                return string.Empty;
            }
        }
        /// <summary>
        /// Empty on purpose, so a property change here runs no setting logic.
        /// </summary>
        protected override void ChangeSetting(string propertyName)
        {
        }
    }
}
