/*
 * Declares an empty class with no members, data or behavior.
 */
namespace Assets.Scripts.Mdl.IAP
{
	public class IapDm
	{
	}
}
