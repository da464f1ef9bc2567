/*
 * Base for view models that report input errors to bindings through IDataErrorInfo. Derived
 * classes store messages in _errorInfo, keyed by property name, and input counts as valid only
 * while the dictionary is empty.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Interrupt.ViewModels
{
    public class ErrorInfoViewModelBase : ViewModelBase, IDataErrorInfo
    {
        protected Dictionary<string, string> _errorInfo = new Dictionary<string, string>();

        public virtual bool IsInputValid()
        {
            return _errorInfo.Count == 0;
        }

        public string Error
        {
            get { return "ViewModel.Error"; }
        }

        public string this[string propertyName]
        {
            get
            {
                // Null means no error for that property.
                if (_errorInfo.ContainsKey(propertyName))
                {
                    return _errorInfo[propertyName];
                }
                return null;
            }
        }
    }
}
