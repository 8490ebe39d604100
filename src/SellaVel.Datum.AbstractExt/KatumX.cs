using System;
using System.Collections.Generic;
using System.Linq;
using TelreVo.Datum.Abstract;

namespace SellaVel.Datum.AbstractExt
{
	public static class KatumX
	{
		/// <summary>
		/// find a Datum with it's string representation to match this tree path under this node
		/// example:  "Russia,Kursk,Kursky Rayon,Lipitski Zaton"
		/// </summary>
		/// <param name="path"></param>
		public static katum findByPath(this katum k, string path)
		{
			if (string.IsNullOrEmpty(path))
				return null;
			string[] listPathElement = path.Split(",".ToCharArray());

			if (listPathElement.Length < 1)
				return null;

			katum temp = k;

			for (int i = 0; i < listPathElement.Length; i++)
			{
				string location = listPathElement[i];

				if (string.IsNullOrEmpty(location))
				{//empty can pass starting node and end node
					// A trailing comma ends the walk at the node reached so far, so
					// "Russia,Kursk," returns Kursk.
					if (i == listPathElement.Length - 1)
						return temp;
					continue;
				}

				//first item can be the root node
				if (i == 0 && location.CompareTo(k.O.ToString()) == 0)
					continue;

				katum t1 = temp.findStringInstance(location);

				if (t1 == null)
					return null;
				
				if (i == listPathElement.Length - 1)
					return t1;

				temp = t1;
			}
			// Reached only when the whole path is the start node's own text, as "Russia" from
			// Russia, which yields null rather than the start node.
			return null;
		}



		/// <summary>
		/// find a Datum with it's string representation to match this string
		/// This is the root 'object' instance, it's the defacto type really all 'your' types spring from.
		/// String, is the 'fundamental' 'literal' value ... reified/Objective1, not str1                 
		/// </summary>
		public static katum findStringInstance(this katum k, string s)
		{
			// Among equal texts the first instance wins.
			if(k.I != null)
				return k.I.FirstOrDefault(n => n.O.ToString().CompareTo(s) == 0);
			return null;
		}

		public static IEnumerable<katum> whereInstanceIs(this katum k, katum a)
		{
			return k.whereInstanceIs(i => i.Is(a));
		}


		public static IEnumerable<katum> whereInstanceIs(this katum k, params katum[] dA)
		{
			// With no categories, All is true, so every instance passes.
			return k.whereInstanceIs(i=> dA.All(i.Is));
		}
		public static IEnumerable<katum> whereInstanceIs(this katum k, IEnumerable<katum> dA)
		{
			return k.whereInstanceIs(i=> dA.All(i.Is));

		}
		/// <summary>
		/// Return any ISA instances, that are 'lwerWhere' within this 'higherMatrix'...
		/// Not quite as resource intensive as 'superset'.
		/// </summary>
		public static IEnumerable<katum> that(this katum k, katum av)
		{
			// Roles are reversed: this keeps av's instances that Isa k.
			return av.I.Where(i => i.Isa(k));
		}

		public static IEnumerable<katum> that(this katum k, Func<katum, bool> condition)
		{
			return k.I.Where(condition);
		}


		public static IEnumerable<katum> whereInstanceIs(this katum k, Predicate<katum> expr)
		{
			// Null, not an empty sequence, when k has no instance list; every whereInstanceIs
			// overload passes this null on.
			if(k.I != null)
				return k.I0x.Where(i => expr(i));
			return null;
		}

	}
	//End of software component 
}
