/*
 * katum collection adding an a0 slot, keyed Find, a change notice and compaction hooks.
 */
using System.Collections.Generic;
using TelreVo.Datum.Abstract;

namespace TelreVo.Datum.Concrete
{
	internal interface IASet : ICollection<katum>, ICompactable
	{
		void a_a0_changed(katum a, katum old_a0);
		katum Find(katum aa0);
		katum a0 { get; set; }

		bool Add (katum item);
		bool Remove(katum item);
	}
}
