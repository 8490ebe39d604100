/*
 * Turns a datum into two DataTables for grids. Attributes is filled only when a0 and a0.a0 are
 * set; it holds one row with a column for each A entry, named by that entry's a0 text. Instances
 * has one row per element of I, with columns taken from the first instance only. Every header and
 * cell passes through LimitedString. When two entries in one row map to the same column, their
 * texts are joined with commas instead of overwriting each other.
 */
using TelreVo.Datum.Abstract;
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace TelreVo.UI.Duv.VM
{
	public class GridVM : VMBase
	{
		readonly datum _d;
		public GridVM(datum e)
		{
			// A null datum leaves _d, Attributes and Instances all null.
			if (e == null)
				return;

			_d = e;

			if (_d.a0 != null && _d.a0.a0 != null)
			{
				Attributes = new DataTable();
				var rowProperties = Attributes.NewRow();
				foreach (var attr in _d.A)
				{
					var col = LimitedString(attr.a0);
					AddColumn(Attributes, col);
					AddField(rowProperties, col, LimitedString(attr));
				}
				Attributes.Rows.Add(rowProperties);
			}

			if (_d.I == null)
				return;

			Instances = new DataTable();
			AddInstanceColumns();
			foreach (var instance in _d.I)
			{
				var row = Instances.NewRow();
				foreach (var att in instance.A)
				{
					// An instance's own a0 entry names its column by its own text and puts the
					// instance itself in the cell. Every other entry is keyed by its a0 text. An
					// entry whose key has no column, because the first instance lacked it, is
					// dropped.
					var col = att == instance.a0 ? LimitedString(att) : LimitedString(att.a0);
					if (!Instances.Columns.Contains(col))
						continue;

					var value = att == instance.a0 ? instance : att;

					if (System.DBNull.Value.Equals(row[col]))
						row[col] = LimitedString(value);
					else
						row[col] += string.Format(", {0}", LimitedString(value));
				}
				Instances.Rows.Add(row);
			}
		}

		void AddInstanceColumns()
		{
			var instance = _d.I.First();
			AddColumn(Instances, LimitedString(instance.a0));

			foreach (var attribute in instance.A.Skip(1))
				AddColumn(Instances, LimitedString(attribute.a0));
		}

		public DataTable Attributes { get; private set; }
		public DataTable Instances { get; private set; }

		public string Path
		{
			get
			{
				var path = new StringBuilder();
				// Climbs the a0 chain and prepends each O, so ancestors come first. The topmost
				// node, whose a0 is null, is left out. For a chain k → p → r, this gives "p.O |
				// k.O | ".
				for (katum k = _d is katum ? (katum)_d : _d.a0; k.a0 != null; k = k.a0)
					path.Insert(0, k.O + " | ");

				return path.ToString();
			}
		}

		public string ClassInstances { get { return string.Format(" {0} Instances of {1}", _d.countI, LimitedString(_d)); } }

		string LimitedString(datum d)
		{
			var limited = (d.Iskatum ? ((katum)d).O : d).ToString().Trim();

			// Text of 100 or more characters is cut to 93 characters plus " <MORE>", which makes
			// exactly 100. Text of 99 characters passes through unchanged.
			return limited.Length < 100 ? limited : limited.Substring(0, 93) + " <MORE>";
		}

		static void AddField(DataRow rowProperties, string col, string val)
		{
			if (System.DBNull.Value.Equals(rowProperties[col]))
				rowProperties[col] = val;
			else
				rowProperties[col] += string.Format(", {0}", val);
		}

		void AddColumn(DataTable table, string col) { if (!table.Columns.Contains(col)) table.Columns.Add(col); }

		static string A0Name(katum a) { return a.a0.O.ToString(); }
	}
}
