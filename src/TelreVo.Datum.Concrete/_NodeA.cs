using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TelreVo.Datum.Abstract;

namespace TelreVo.Datum.Concrete
{
	[Serializable]
	internal class _NodeA : NodeACVI
	{
		/// <summary>
		/// Written only by Adder calls through ref; while null, a0, countA, hasA and findA answer
		/// null, 0 and false, and A itself returns null.
		/// </summary>
		private IASet _A;


		#region member methods
		public override bool	hasCd(datum item)							{ return false;		}
		public override bool	hasVd(datum item)							{ return false;		}
		public override bool	hasI(katum item)							{ return false;		}

		public override katum	findI(object o)								{ return null;		}

		public override bool	moveI(int from, int to)						{ return false;		}
		public override bool	swapI(int index1, int index2)				{ return false;		}

		/// <summary>
		/// The item lands in the new node only, so a caller that ignores the return value loses it;
		/// the same holds for the two adds below.
		/// </summary>
		public override NodeACVI NodeCAdd(datum item)						{ return new _NodeAC(	).Copy(this).NodeCAdd(item);	}
		public override NodeACVI NodeVAdd(datum item)						{ return new _NodeACVI(	).Copy(this).NodeVAdd(item);	}
		public override NodeACVI NodeIAdd(katum item)						{ return new _NodeAI(	).Copy(this).NodeIAdd(item);	}
		public override katum IOwner
		{ 
			get																{ return null;																		}
			set																{															      			}
		}

		public override NodeACVI NodeCRemove(datum item)					{ return this;																						}
		public override NodeACVI NodeVRemove(datum item)					{ return this;						}
		public override NodeACVI NodeIRemove(katum item)					{ return this;						}
		#endregion member methods


		#region field members
		public override katum	atI(int index)								{ return null; }
		public override katum	a0											{ get { return _A ==  null ? null	: _A.a0		 ;	}	}
		public override IEnumerable<datum> Cd								{ get { return null 											;	}	}
		public override IEnumerable<datum> Vd								{ get { return null												;	}	}
		public override IEnumerable<katum> I								{ get { return null												;	}	}
		public override IEnumerable<katum> A								{ get { return _A												;	}	}
		public override int		countA										{ get { return _A == null ? 0		: _A	.Count	;	}	}
		public override int		countCd										{ get { return 0																				;	}	}
		public override int		countVd										{ get { return 0																				;	}	}
		public override int		countI										{ get { return 0																				;	}	}
		public override bool	hasA(katum item)							{ return _A == null ? false			: _A.Contains(item)		;	}
		public override katum	findA(katum aa0)							{ return _A == null ? null			: _A.Find(aa0)			;	}
		/// <summary>
		/// A-side changes never switch variant: they update _A in place and return this, which
		/// holds in all five classes.
		/// </summary>
		public override NodeACVI NodeA0Set(katum item)						{ Adder.A0Set(ref _A, item)													  			; return this; }
		public override NodeACVI NodeAAdd(katum item)						{ Adder.Add(ref _A, item)													  			; return this; }
		public override NodeACVI NodeARemove(katum item)					{ Adder.Remove(ref _A, item)													  		; return this; }
		#endregion field members
	}

	[Serializable]
	internal class _NodeAC : NodeACVI
	{
		private IASet _A;
		/// <summary>
		/// Plain ICollection without a0 or Find; like _A, written only through Adder and read with
		/// a null fallback.
		/// </summary>
		private ICollection<datum> _Cd;


		#region member methods
		public override bool	hasVd(datum item) { return false; }
		public override bool	hasI(katum item)  { return false; }

		public override bool	moveI(int from, int to)				{ return false; }
		public override bool	swapI(int index1, int index2)		{ return false; }

		public override katum	findI(object o)						{ return null;	}

		public override NodeACVI NodeVAdd(datum item)				{ return new _NodeACV().Copy(this).NodeVAdd(item);	}
		public override NodeACVI NodeIAdd(katum item)				{ return new _NodeACVI().Copy(this).NodeIAdd(item);	}
		public override katum IOwner { get { return null; } set { } }

		public override NodeACVI NodeVRemove(datum item)			{ return this;	}
		public override NodeACVI NodeIRemove(katum item)			{ return this;	}
		#endregion member methods


		#region field members
		public override katum atI(int index) { return null; }
		public override katum a0									{ get { return _A ==  null ? null				: _A.a0	;	}	}
		public override IEnumerable<datum> Vd						{ get { return null; }	}
		public override IEnumerable<katum> I						{ get { return null; }	}
		public override IEnumerable<katum> A						{ get { return _A;				   }	}
		public override IEnumerable<datum> Cd						{ get { return _Cd;				   }	}
		public override int countA									{ get { return _A	==  null ? 0	: _A.Count;		}	}
		public override int countCd									{ get { return _Cd	==  null ? 0	: _Cd.Count;	}	}
		public override int countVd									{ get { return 0; }	}
		public override int countI									{ get { return 0; }	}
		public override bool hasA(katum item)						{ return _A ==  null ? false		: _A.Contains(item)		 ;	}
		public override bool hasCd(datum item)						{ return _Cd ==  null ? false		: _Cd.Contains(item) 	 ;	}

		public override katum findA	(katum aa0)						{ return _A == null ? null			: _A.Find(aa0)			;	}
		public override NodeACVI NodeA0Set(katum item)				{ Adder.A0Set(ref _A, item)													  			; return this; }
		public override NodeACVI NodeAAdd(katum item)				{ Adder.Add(ref _A, item)													  			; return this; }
		public override NodeACVI NodeCAdd(datum item)				{ Adder.Add(ref _Cd, item)													  			; return this; }

		public override NodeACVI NodeARemove(katum item)			{ Adder.Remove(ref _A, item)													  		; return this; }
		public override NodeACVI NodeCRemove(datum item)			{ Adder.Remove(ref _Cd, item)												  			; return this; }
		#endregion field members
	}

	[Serializable]
	internal class _NodeACV : NodeACVI
	{
		private IASet _A;
		private ICollection<datum> _Cd, _Vd;


		#region member methods
		/// <summary>
		/// Runs IFromA(_A) and then Contains on each call; there is no stored list to test for null
		/// first.
		/// </summary>
		public override bool hasI(katum item) { return _I.Contains(item); }

		/// <summary>
		/// The computed sequence has no stored order, so Move and Swap report false without effect.
		/// </summary>
		public override bool moveI(int from, int to) { return false; }
		public override bool swapI(int index1, int index2) { return false; }

		/// <summary>
		/// Compares o with each item's O through Equals and returns the first match or null; with
		/// items whose O are 3 and 5, o = 5 gives the second item.
		/// </summary>
		public override katum findI(object o) { return _I == null ? null : _I.FirstOrDefault(i => i.O.Equals(o)); }

		public override NodeACVI NodeIAdd(katum item) { return new _NodeACVI().Copy(this).NodeIAdd(item); }
		public override katum IOwner { get { return null; } set { } }

		public override NodeACVI NodeIRemove(katum item) { return this; }
		#endregion member methods


		#region field members
		/// <summary>
		/// Not a field: each use, including countI, atI, hasI and findI, calls IFromA again.
		/// </summary>
		private IEnumerable<katum> _I											{ get { return node<datum, katum>.IFromA(_A)									;	}	}
		/// <summary>
		/// Walks the computed sequence; an index at or past its end makes First throw
		/// InvalidOperationException instead of returning null, and a negative index acts like 0
		/// because Skip then skips nothing.
		/// </summary>
		public override katum atI(int index) { return this._I.Skip(index).First(); }
		public override katum a0												{ get { return _A ==  null ? null				: _A.a0	;	}	}
		public override IEnumerable<datum> Vd									{ get { return _Vd				   ;	}	}
		public override IEnumerable<katum> I									{ get { return _I				   ;	}	}
		public override IEnumerable<katum> A									{ get { return _A				   ;	}	}
		public override IEnumerable<datum> Cd									{ get { return _Cd				   ;	}	}
		public override int countA												{ get { return _A	==  null ? 0	: _A.Count;		}	}
		public override int countCd												{ get { return _Cd	==  null ? 0	: _Cd.Count;	}	}
		public override int countVd												{ get { return _Vd	==  null ? 0	: _Vd.Count;	}	}
		/// <summary>
		/// Count() enumerates the computed sequence each time instead of reading a stored count.
		/// </summary>
		public override int countI												{ get { return _I .Count()						;	}	}
		public override bool hasA(katum item)									{ return _A ==  null ? false		: _A.Contains(item)		 ;	}
		public override bool hasCd(datum item)									{ return _Cd ==  null ? false		: _Cd.Contains(item) 	 ;	}
		public override bool hasVd(datum item)									{ return _Vd ==  null ? false		: _Vd.Contains(item)	 ;	}

		public override katum findA	(katum aa0)									{ return _A == null ? null			: _A.Find(aa0)			;	}
		public override NodeACVI NodeA0Set(katum item)							{ Adder.A0Set(ref _A, item)													  			; return this; }
		public override NodeACVI NodeAAdd(katum item)							{ Adder.Add(ref _A, item)													  			; return this; }
		public override NodeACVI NodeCAdd(datum item)							{ Adder.Add(ref _Cd, item)													  			; return this; }
		public override NodeACVI NodeVAdd(datum item)							{ Adder.Add(ref _Vd, item)													  			; return this; }

		public override NodeACVI NodeARemove(katum item)						{ Adder.Remove(ref _A, item)													  		; return this; }
		public override NodeACVI NodeCRemove(datum item)						{ Adder.Remove(ref _Cd, item)												  			; return this; }
		public override NodeACVI NodeVRemove(datum item)						{ Adder.Remove(ref _Vd, item)													  		; return this; }
		#endregion field members
	}

	/// <summary>
	/// Largest variant, holding all four collections, so every add and remove updates a field in
	/// place and returns this.
	/// </summary>
	[Serializable]
	internal class _NodeACVI : NodeACVI
	{
		private IASet _A;
		private ICollection<datum> _Cd, _Vd;
		private IInstList _I;


		#region member methods
		public override bool	moveI(int from, int to)				{ return _I.Move(from, to);			}
		public override bool	swapI(int index1, int index2)		{ return _I.Swap(index1, index2);	}

		public override NodeACVI NodeIAdd(katum item)				{ Adder.Add(ref _I, item); return this;	}
		public override katum IOwner
		{ 
			get														{ return _I.owner;					}
			set														{ _I.owner = value;					}
		}
		public override NodeACVI NodeIRemove(katum item)			{ Adder.Remove(ref _I, item); return this;	}
		#endregion member methods


		#region field members
		/// <summary>
		/// Returns null only when _I is null; range checking is left to the IInstList indexer.
		/// </summary>
		public override katum atI(int index)						{ return _I == null ? null : _I[index];	}
		public override katum a0									{ get { return _A ==  null ? null			: _A.a0	;	}	}
		public override IEnumerable<datum> Vd						{ get { return _Vd				   ;	}	}
		public override IEnumerable<katum> I						{ get { return _I				   ;	}	}
		public override IEnumerable<katum> A						{ get { return _A				   ;	}	}
		public override IEnumerable<datum> Cd						{ get { return _Cd				   ;	}	}
		public override int countA									{ get { return _A	==  null ? 0	: _A.Count;		}	}
		public override int countCd									{ get { return _Cd	==  null ? 0	: _Cd.Count;	}	}
		public override int countVd									{ get { return _Vd	==  null ? 0	: _Vd.Count;	}	}
		public override int countI									{ get { return _I	==  null ? 0	: _I.Count;		}	}
		public override bool hasA(katum item)						{ return _A ==  null ? false		: _A.Contains(item)		 ;	}
		public override bool hasCd(datum item)						{ return _Cd ==  null ? false		: _Cd.Contains(item) 	 ;	}
		public override bool hasVd(datum item)						{ return _Vd ==  null ? false		: _Vd.Contains(item)	 ;	}
		public override bool hasI(katum item)						{ return _I ==  null ? false		: _I.Contains(item)		 ;	}
		public override katum findA	(katum aa0)						{ return _A == null ? null			: _A.Find(aa0)			;	}
		public override katum findI	(object o)						{ return _I == null ? null			: _I.Find(o)			;	}

		public override NodeACVI NodeA0Set(katum item)				{ Adder.A0Set(ref _A, item)													  			; return this; }
		public override NodeACVI NodeAAdd(katum item)				{ Adder.Add(ref _A, item)													  			; return this; }
		public override NodeACVI NodeCAdd(datum item)				{ Adder.Add(ref _Cd, item)													  			; return this; }
		public override NodeACVI NodeVAdd(datum item)				{ Adder.Add(ref _Vd, item)													  			; return this; }

		public override NodeACVI NodeARemove(katum item)			{ Adder.Remove(ref _A, item)													  		; return this; }
		public override NodeACVI NodeCRemove(datum item)			{ Adder.Remove(ref _Cd, item)												  			; return this; }
		public override NodeACVI NodeVRemove(datum item)			{ Adder.Remove(ref _Vd, item)												  			; return this; }
		#endregion field members
	}

	[Serializable]
	internal class _NodeAI : NodeACVI
	{
		private IASet _A;
		private IInstList _I;

		#region member methods
		public override bool	hasCd(datum item)					{ return false;							}
		public override bool	hasVd(datum item)					{ return false;							}

		public override bool	moveI(int from, int to)				{ return _I.Move(from, to);				}
		public override bool	swapI(int index1, int index2)		{ return _I.Swap(index1, index2);		}

		public override NodeACVI NodeCAdd(datum item)				{ return new _NodeACVI().Copy(this).NodeCAdd(item);	}
		public override NodeACVI NodeVAdd(datum item)				{ return new _NodeACVI().Copy(this).NodeVAdd(item);	}
		public override NodeACVI NodeIAdd(katum item)				{ Adder.Add(ref _I, item); return this;				}
		public override katum IOwner
		{ 
			get														{ return _I.owner;						}
			set														{ _I.owner = value;						}
		}

		public override NodeACVI NodeCRemove(datum item)			{ return this;							}
		public override NodeACVI NodeVRemove(datum item)			{ return this;							}
		public override NodeACVI NodeIRemove(katum item)			{ Adder.Remove(ref _I, item); return this; }
		#endregion member methods


		#region field members
		public override katum atI(int index)						{ return _I == null ? null : _I[index];	}
		public override katum a0									{ get { return _A ==  null ? null : _A.a0;					}	}
		/// <summary>
		/// Cd and Vd are empty iterators here, not null as in _NodeA and _NodeAC, so a null test on
		/// them fails though they yield nothing.
		/// </summary>
		public override IEnumerable<datum> Cd						{ get {yield break;											;	}	}
		public override IEnumerable<datum> Vd						{ get {yield break;											;	}	}
		public override IEnumerable<katum> I						{ get { return _I				   ;	}	}
		public override IEnumerable<katum> A						{ get { return _A				   ;	}	}
		public override int countA									{ get { return _A	==  null ? 0	: _A.Count;		}	}
		public override int countCd									{ get { return 0															;	}	}
		public override int countVd									{ get { return 0															;	}	}
		public override int countI									{ get { return _I	==  null ? 0	: _I.Count;		}	}
		public override bool hasA(katum item)						{ return _A ==  null ? false		: _A.Contains(item)		 ;	}
		public override bool hasI(katum item)						{ return _I ==  null ? false		: _I.Contains(item)		 ;	}
		public override katum findA	(katum aa0)						{ return _A == null ? null			: _A.Find(aa0)			;	}
		public override katum findI	(object o)						{ return _I == null ? null			: _I.Find(o)			;	}

		public override NodeACVI NodeA0Set(katum item)				{ Adder.A0Set(ref _A, item)													  			; return this; }
		public override NodeACVI NodeAAdd(katum item)				{ Adder.Add(ref _A, item)													  			; return this; }

		public override NodeACVI NodeARemove(katum item)			{ Adder.Remove(ref _A, item)													  		; return this; }
		#endregion field members
	}
}
