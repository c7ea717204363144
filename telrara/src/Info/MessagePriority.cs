namespace telrara.Info
{
    /// <summary>
    /// Severity of a log record, ordered from least to most serious.
    /// </summary>
    public enum MessagePriority
    {
	    MESSAGE_PRIORITY_INFO = 0,      //any thing
	    MESSAGE_PRIORITY_WARNING,       //important message to user
	    MESSAGE_PRIORITY_NON_CRITICAL_ERROR, //error but program still working
	    MESSAGE_PRIORITY_CRITICAL_ERROR, //error breaks program
    }
}
