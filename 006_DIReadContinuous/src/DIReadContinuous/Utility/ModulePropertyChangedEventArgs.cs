/*
 * Carries which PropertyType changed when ModulePropertyChanged is raised.
 */
namespace DIReadContinuous.Utility
{  
    internal class ModulePropertyChangedEventArgs
    {
        public PropertyType ChangedProperty { get; set; }
    }
}
