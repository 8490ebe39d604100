/*
 * Indexed katum list with an owner, lookup by object, and index-based Move and Swap reporting
 * success.
 */
using System.Collections.Generic;
using TelreVo.Datum.Abstract;

namespace TelreVo.Datum.Concrete
{
	internal interface IInstList : IList<katum>, ICompactable
	{ 
		katum owner { get; set; }
		katum Find		(object o);

		void  Add	 	 (katum item);
		void  Remove	 (katum item);
		bool  Move		 (int from, int to);
		bool  Swap 		 (int index1, int index2);
	}
}
