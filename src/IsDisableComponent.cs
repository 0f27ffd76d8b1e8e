/*
 * Holds one disabled flag; the level-table fall calculation skips obstacles whose flag is true.
 */
namespace DORLAVIA
{
	public class IsDisableComponent
	{
		public bool Value;

		public IsDisableComponent(bool value)
		{
			Value = value;
		}
	}
}
