using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TelreVo.Datum.Abstract;

namespace TelreVo.Datum.Concrete
{
	[Serializable]
	public class _katum<T> : katum<T>
	{
		private NodeACVI _i;
		private T _Ot;

		#region node members
		/// <summary>
		/// NodeAAdd on _NodeA returns the same object, so its result can be dropped here; a null a0
		/// leaves A reading null, which also makes Cd null.
		/// </summary>
		public _katum(katum a0, T o, int id)
		{
			_Ot = o;
			_i = new _NodeA();
			this.id = id;
			if (a0 != null)
				_i.NodeAAdd(a0);
		}

		public override katum a0														{ get { return _i.a0;														} }
		public override IEnumerable<katum> A											{ get { return _i.A;														} }
		public override IEnumerable<datum> Cd											{ get { return A == null ? null : base.CFromA;								} }
		public override IEnumerable<datum> Vd											{ get { return _i.Vd;														} }
		public override IEnumerable<katum> I											{ get { return _i.I;														} }

		public override int countA														{ get { return _i.countA;													} }
		/// <summary>
		/// Counting enumerates Cd; a node with no parent links gets a null from Cd and counts 0.
		/// </summary>
		public override int countCd														{ get { return Cd == null ? 0 : Cd.Count();									} }
		public override int countVd														{ get { return _i.countVd;													} }
		public override int countI														{ get { return _i.countI;													} }

		public override bool hasA(katum item)											{ return _i.hasA(item);														}
		public override bool hasCd(datum item)											{ return Cd != null && Cd.Contains(item);									}
		public override bool hasVd(datum item)											{ return _i.hasVd(item);													}
		public override bool hasI(katum item)											{ return _i.hasI(item);														}

		public override katum findA(katum aa0)											{ return _i.findA(aa0);														}

		public override bool moveI(int from, int to)									{ return _i.moveI(from, to);												}
		public override bool swapI(int index1, int index2)								{ return _i.swapI(index1, index2);											}

		/// <summary>
		/// NodeA0Set returns this in every variant, so _i needs no reassignment.
		/// </summary>
		protected override void A0Set(katum new_a0)										{ _i.NodeA0Set(new_a0);														} 

		protected override void AAdd(katum item)										{ _i = _i.NodeAAdd(item);													}
		/// <summary>
		/// No-op, as is CRemove, since Cd is derived from A and has no storage here.
		/// </summary>
		protected override void CAdd(datum item)										{															}
		protected override void VAdd(datum item)										{ _i = _i.NodeVAdd(item);													}
		protected override void IAdd(katum item)										{ _i = _i.NodeIAdd(item); 	if (countI == 1) _i.IOwner = this;				}

		protected override void ARemove(katum item)										{ _i = _i.NodeARemove(item);												}
		protected override void CRemove(datum item)										{															}
		protected override void VRemove(datum item)										{ _i = _i.NodeVRemove(item);												}
		protected override void IRemove(katum item)										{ _i = _i.NodeIRemove(item);												}
		#endregion node members

		#region katum members
		public override T Ot															{ get { return _Ot;															} 	
																						  protected set { _Ot = value; 		   									} }
		public override object O														{ get { return _Ot;															} }
		/// <summary>
		/// Convert.GetTypeCode gives TypeCode.Empty for null and TypeCode.Object for a value that
		/// is not IConvertible; an int gives TypeCode.Int32.
		/// </summary>
		public override TypeCode OTypeCode												{ get { return Convert.GetTypeCode(_Ot);									} }
		public override katum findI(object o)											{ return _i.findI(o);														}
		public override katum atI(int index)											{ return _i.atI(index);														}

		public override void compact()													{ _i.compact();																}
		public override void expand()													{ _i.expand();																}
		public override void a_a0_changed(katum a, katum old_a0)						{ _i.a_a0_changed(a, old_a0);												}
		public override string ToString()												{ return base.ToString();													}

		#endregion katum members
	}
}
