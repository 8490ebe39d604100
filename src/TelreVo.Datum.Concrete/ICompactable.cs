/*
 * Compact and Expand pair, inherited by both IASet and IInstList.
 */
namespace TelreVo.Datum.Concrete
{
	internal interface ICompactable
	{
		void Compact();
		void Expand();
	}
}
