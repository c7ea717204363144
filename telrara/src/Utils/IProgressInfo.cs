/*
 * Progress state for a long operation: settable Title, Message, Procent and Timeout.
 */
namespace telrara.Utils
{
	public interface IProgressInfo
	{
		string Title { get; set; }
		string Message { get; set; }
		int Procent { get; set; }
		int Timeout { get; set; }
	}
}
