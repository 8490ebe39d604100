using TelreVo.Datum.Abstract;
using System.Collections.ObjectModel;
using System.Windows;

namespace TelreVo.UI.Duv.VM
{
	public class TriGraphVM : VMBase
	{
		public ObservableCollection<ItemDetail> ItemsToShowInCanvas { get; set; }
		public TriGraphVM()
		{
			ItemsToShowInCanvas = new ObservableCollection<ItemDetail>
			{
				new ItemDetail()
				{
					Label = "Order",
					Count = 10,
					TriPoints = new ObservableCollection<Point>()
					{
						new Point(50, 200),
						new Point(150, 200),
						new Point(70, 100)
					}
				},
				new ItemDetail()
				{
					Label = "Product",
					Count = 10,
					TriPoints = new ObservableCollection<Point>()
					{
						new Point(50, 200),
						new Point(150, 200),
						new Point(130, 100)
					}
				},

				new ItemDetail()
				{
					Label = "OrderDetail",
					Count = 10,
					TriPoints = new ObservableCollection<Point>()
					{
						new Point(50, 200),
						new Point(150, 200),
						new Point(100, 100)
					}
				}
			};
		}
	}

	public class ItemDetail
	{
		public string Label { get; set; }
		public int Count { get; set; }
		public ObservableCollection<Point> TriPoints { get; set; }

		public string TriPointsString
		{
			get
			{
				string triPointsValue = "";
				foreach (Point point in TriPoints)
				{
					// The Order item gives "50,200 150,200 70,100 ", with a trailing space.
					triPointsValue += point.X + "," + point.Y + " ";
				}
				return triPointsValue;
			}
		}

		public int Left
		{
			get
			{
				// Index 2 is the apex in every item built here; for example, Product gives Left
				// 130 and Top 100. Fewer than three points throws.
				return (int)TriPoints[2].X;
			}
		}


		public int Top
		{
			get
			{
				return (int)TriPoints[2].Y;
			}
		}

		public int CountLeft
		{
			get
			{
				// Five units right of and above the first point, so (50,200) gives (55,195).
				return (int)(TriPoints[0].X + 5);
			}
		}

		public int CountTop
		{
			get
			{
				return (int)(TriPoints[0].Y - 5);
			}
		}
	}

	public class TriangleSet : VMBase
	{
		internal static TriGraphVM triGraphVM;

		public TriangleSet(datum d)
		{
			_A0 = d;
		}

		readonly datum _A0;

		public string Label { get { return _A0.ToString(); } }
		public int CountI { get { return _A0.countI; } }
		public int CountA { get { return _A0.countA; } }
	}
}
