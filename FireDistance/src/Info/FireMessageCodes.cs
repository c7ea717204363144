namespace FireDistance.Info
{
    /// <summary>
    /// Коды сообщений, посылаемых из компонентов в основную программу,
    /// относящихся к данному пользовательскому модулю FireDistance
    /// </summary>
    public enum FireDistanceMessageCode
    {
        /// <summary>
        /// Codes start above 4096 so they do not clash with the framework's own codes.
        /// </summary>
        First = 4096,
        REPORT_CREATION_FINISHED,
        SAVE_OBJECTID_FOR_PASTE,
        GET_INSTRUMENT_ENABLED,
    }

    /// <summary>
    /// Коды запросов, посылаемых из компонентов в основную программу,
    /// относящихся к данному пользовательскому модулю FireDistance
    /// </summary>
    public enum FireDistanceQueryCode
    {
        First = 4096,
        CREATE_REPORT,
        CREATE_REPORT_PREVIEW,

        SHOW_REPORT_SETTINGS_DIALOG,

        CHECK_IS_MODEL_CORRECT,
        UPDATE_CALCULATION,
        /// <summary>
        /// Marks the end of the range for checking incoming codes.
        /// </summary>
        Last
    }
}
