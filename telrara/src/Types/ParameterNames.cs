namespace telrara.Types
{
    /// <summary>
    /// Names of the query, ParameterBus and ConfigBus parameters shared by the executors and
    /// instruments; the values are the literal names the other side of each exchange uses.
    /// </summary>
    public static class ParameterNames
    {
        public const string CLASS_NAME = "ClassName";
        public const string OBJECT = "Object";
        public const string PARENT = "Parent";
        public const string NAME = "Name";
        public const string PROJECT_FILE_NAME = "ProjectFileName";
        public const string PROJECT_NAME = "ProjectName";
        public const string PROJECT_FILE_EXTENSION = "ProjectFileExtension";
        public const string IS_MODEL_CHANGED = "IsModelChanged";
        public const string IS_OPERATION_CANCELLED = "IsOperationCancelled";
        public const string WAIT_SAVE_FINISHED = "WaitSaveFinished";
        public const string FILE_NAME = "FileName";
        public const string IS_AUTOSAVE_PROJECT = "IsAutoSaveProject";
        public const string IS_LONG_OPERATION_PROCESSING = "IsLongOperationProcessing";
        public const string DATA = "Data";
        public const string PREFIX_LAST_FILE_NAME = "LastFileName";
        public const string PROGRAM_VERSION = "ProgramVersion";
        public const string PROGRAM_SUBVERSION = "ProgramSubversion";
        public const string PROGRAM_VERSION_STRING = "ProgramVersionString";
        public const string MIN_PROGRAM_VERSION = "MinProgramVersion";
        public const string MAX_PROGRAM_VERSION = "MaxProgramVersion";
        public const string MIN_PROGRAM_VERSION_STRING = "MinProgramVersionString";
        public const string MAX_PROGRAM_VERSION_STRING = "MaxProgramVersionString";
    }

    public static class ParameterInformation
    {
        /// <summary>
        /// Number of recent files kept in ConfigBus as LastFileName1..7, one per recent-files menu
        /// item.
        /// </summary>
        public const int LAST_FILE_NAME_COUNT = 7;
    }
}
