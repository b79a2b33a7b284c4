/*
 * Holds a parameter tooltip's text lines, each built by a setter and left empty when its origin or
 * parameter is empty; PostSharp's attribute raises change notifications so bound views refresh.
 */
using PostSharp.Patterns.Model;

using Shared.Extensions;
using Shared.i18n;
using Shared.ViewModel;

namespace GARDENOR.ViewModel
{
    [NotifyPropertyChanged]
    public class GTAdminParameterToolTip : GTBindableBaseNoValidation
	{
        public string DefaultValue { get; set; }
        public string InfoText { get; set; }
        public string Parameter { get; set; }
        public string Title { get; set; }
        public string Value { get; set; }

        public void SetDefaultValue(string origin, string value)
		{
            // Example: origin "Server" and value "5" give "Server: 5"; an empty origin blanks the
            // line whatever the value.
            DefaultValue = (origin.IsEmpty()) ? "" : $"{origin}: {value}";
		}

        public void SetParameter(string parameter)
        {
            Parameter = (parameter.IsEmpty()) ? "" : $"{GTLangUtil.GetTranslation("Tooltip_Parameter")}: {parameter}";
        }

        public void SetTitle(string title)
        {
            Title = GTLangUtil.GetTranslation("Tooltip_For_This_Computer");
		}

        public void SetValue(string origin, string value)
        {
            Value = (origin.IsEmpty()) ? "" : $"{origin}: {value}";
        }
    }
}
