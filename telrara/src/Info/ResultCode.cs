/*
 * Outcome of a query; RESULT_UNKNOWN is 0, the enum's default value.
 */
namespace telrara.Info
{
	public enum ResultCode
	{
		RESULT_UNKNOWN = 0,
		RESULT_SUCCESS,
		RESULT_FAILURE
	}
}
