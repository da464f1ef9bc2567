namespace DIReadContinuous.Utility
{
    /// <summary>
    /// What changed, in a ModulePropertyChanged event of DigitalInputModule.
    /// </summary>
    internal enum PropertyType
    {
        UpdateValuesToDisplay,
        ActualSampleFrequency,
        AcquisitionStarted,
        AcquisitionInited,
        AcquisitionEnded,
        UpdateNumberOfValues,
        AcquisitionErrorOccurred,
        DisplayBuffer
    }
}
