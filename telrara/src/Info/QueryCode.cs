namespace telrara.Info
{
	/// <summary>
	/// Operation codes for queries; values follow declaration order from 1, so only append new
	/// codes.
	/// </summary>
	public enum QueryCode
	{
		CREATE_OBJECT = 1,
		NEW_PROJECT,
		CLEAR_MODEL,
		CREATE_DEFAULT_OBJECTS,
		GET_COMPONENT_BY_NAME,
		ADD_DATA_RECORD,
		ADD_DATA_RECORDS,
		GET_RECORDS,
		REMOVE_ALL_RECORDS,
		SET_CURRENT_OBJECT,
		GET_CURRENT_OBJECT,
		DELETE_OBJECT,
		SAVE_PROJECT,
		SAVE_AS_PROJECT,
		OPEN_PROJECT,
		RESTORE_POINTERS,
		GET_RELATIVE_TIME_VALUE_GREATER,
		GET_RELATIVE_TIME_VALUE_LOWER,
		LOCALIZE_WINDOW,
		EXECUTE_AFTER_LOAD,
		CHECK_MODEL_CHANGES_SAVED,
		GET_ALL_DATA,
		SET_ALL_DATA,
		DUBLICATE_DATA_SECTION,
		SET_CURSOR_TO_DEFAULT_OBJECT,
		REMOVE_RECORDS,
		SET_LONG_OPERATION_START,
		SET_LONG_OPERATION_END,
		CHECK_UPDATES,
		CREATE_OBJECT_TREE_CONTEXT_MENU,
		// Sent after new and open, claimed by no executor: the program has no undo and nothing
		// connected to compute, so these queries are logged and dropped.
		RESET_UNDO_REDO_STACK,
		SETUP_UNDO_COMMAND,
		COMPUTE_CONNECTED
	}
}
