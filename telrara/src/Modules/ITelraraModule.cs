/*
 * Base contract for modules: initialize, plus isCreatable.
 */
namespace telrara.Modules
{
	public interface ITelraraModule
	{
		void initialize();
		bool isCreatable();
	}
}
