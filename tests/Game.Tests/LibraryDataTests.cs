/*
 * Checks the UnityTools data helpers without running a scene: XML and CSV tables round-tripped
 * through text and files, CSV row parsing, easing values over time, XML builder escaping, GPS
 * distance and map projection, and the BSP point search. Each test builds its input inline and
 * compares the results with fixed expected values. The assembly attribute below turns off parallel
 * test runs for the whole assembly. The other test classes rely on this, because they drive the
 * single AppRun instance and share files under Application.persistentDataPath.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;
using UnityTools;
using UnityTools.BSP;
using UnityTools.Data;
using UnityTools.Easing;
using UnityTools.Map;
using UnityTools.Utils;
using UnityTools.Xml;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public class LibraryDataTests
	{
		[Fact]
		public void DataTableRoundTripsThroughAFile()
		{
			DataTable table = new DataTable();
			// The value with angle brackets must be escaped when written and restored when read.
			table.AddRow(new DictionaryDataRow(new string[] { "FirstName", "Martin <2>", "LastName", "Kolar", "Age", "32" }));
			table.AddRow(new DictionaryDataRow(new string[] { "FirstName", "Petr", "LastName", "Horak", "Age", "32" }));
			string path = Path.Combine(Path.GetTempPath(), "DataTableTest.xml");
			Assert.True(table.SerializeToFile(path));

			DataTable loaded = new DataTable();
			Assert.True(loaded.DeserializeFromFile(path));
			Assert.Equal(2, loaded.RowCount);
			Assert.Equal("Martin <2>", loaded[0]["FirstName"]);
			Assert.Equal("Petr", loaded.GetRowsWhere("LastName", "Horak")[0]["FirstName"]);

			// Malformed XML makes Deserialize return false, sets an error message and leaves the
			// table with no rows.
			Assert.False(loaded.Deserialize("<DataTable><DataRow>"));
			Assert.NotEmpty(loaded.LastErrorMessage);
			Assert.Equal(0, loaded.RowCount);
		}

		[Fact]
		public void CsvDataTableParsesQuotedRowsAndWritesThemBack()
		{
			// The arguments mean a header row, a ';' separator and quoting honoured, so the quoted
			// value keeps its ';'. A CRLF after the header and bare LFs after the rows are both
			// accepted.
			CsvDataTable table = new CsvDataTable("FirstName;LastName;Age\r\nMartin;\"Kolar;st.\";32\nJana;Kolarova;32\nPetr;Horak;31\n", true, ';', true);
			Assert.Equal(3, table.RowCount);
			Assert.Equal(3, table.ColumnCount);
			Assert.Equal("Kolar;st.", table[0]["LastName"]);
			Assert.Equal(2, table.GetRowsWhere("Age", "32").Count);
			Assert.Single(table.GetRowsWhere("Age", "32", "FirstName", "Martin"));
			Assert.Contains("Martin;\"Kolar;st.\";32", table.SerializeCsv(true, ';', true));

			// Without a header row the columns get letter keys, with index 1 as B.
			CsvDataTable unnamed = new CsvDataTable("a,b\n", false, ',', true);
			Assert.Equal("B", unnamed.ColumnIndexToKey(1));
		}

		[Fact]
		public void CsvRowParsingUnquotesDoubledQuotes()
		{
			// Inside quotes a doubled quote stands for one quote; an empty line gives no values at
			// all.
			List<string> values = CsvUtils.ParseCsvRow("\"\"\"Martin\"\"\";\"Kolar\";Martin;100", ';', true);
			Assert.Equal(new[] { "\"Martin\"", "Kolar", "Martin", "100" }, values);
			Assert.Empty(CsvUtils.ParseCsvRow("", ';', true));
		}

		[Fact]
		public void EasingRunsToItsEndValueAndThenStops()
		{
			FloatEasing easing = new FloatEasing(0f, 10f, 1f, EasingType.Linear);
			// Linear easing from 0 to 10 over 1 s gives 5 at 0.5 s. Another 0.6 s passes the end,
			// so the value stops at 10 and the easing reports finished, after which Update returns
			// false.
			Assert.True(easing.Update(0.5f));
			Assert.Equal(5f, easing.Value, 3);
			Assert.True(easing.Update(0.6f));
			Assert.Equal(10f, easing.Value, 3);
			Assert.True(easing.Finished);
			Assert.False(easing.Update(0.1f));

			Vector3Easing vector = new Vector3Easing(Vector3.zero, new Vector3(2f, 4f, 6f), 1f, EasingType.InOutCubic);
			// InOutCubic at half time is halfway, so y is 2 of 4.
			vector.Update(0.5f);
			Assert.Equal(2f, vector.Value.y, 3);
		}

		[Fact]
		public void XmlBuilderWritesParseableEscapedXml()
		{
			XmlBuilder builder = new XmlBuilder("Test", 4);
			Dictionary<string, string> attrs = new Dictionary<string, string> { { "name", "M & K" } };
			builder.OpenTag("A", attrs);
			// The '&' in the attribute and the '<' in the text are escaped, so XmlDocument parses
			// the output and returns the original strings.
			builder.Tag("Foo", "a < b", attrs, false);
			builder.CloseAllTags();

			XmlDocument doc = new XmlDocument();
			doc.LoadXml(builder.ToString());
			Assert.Equal("M & K", doc.SelectSingleNode("/Test/A").Attributes["name"].Value);
			Assert.Equal("a < b", doc.SelectSingleNode("/Test/A/Foo").InnerText);
		}

		[Fact]
		public void GpsDistanceAndMapProjection()
		{
			Gps a = new Gps(49.4188712, 14.65028);
			Gps b = new Gps(49.3884638, 14.6777986);
			Assert.InRange(a.Distance(b), 3900, 3950);

			// The projection round trip at zoom 10 may be off by up to 20 pixels on each axis and
			// 200 in Distance units.
			MapProjection projection = new MapProjection(10);
			PointD pixel = projection.FromCoordinatesToPixel(a);
			Assert.Equal(new PointD(141740, 89560), pixel, new PointDComparer(20));
			Gps back = projection.FromPixelToCoordinates(pixel);
			Assert.InRange(back.Distance(a), 0, 200);
		}

		class PointDComparer : IEqualityComparer<PointD>
		{
			readonly double tolerance;
			public PointDComparer(double tolerance) { this.tolerance = tolerance; }
			/// <summary>
			/// Two points are equal when both coordinates differ by at most the tolerance.
			/// GetHashCode returns 0 for every point, so hashing never separates points that Equals
			/// would match.
			/// </summary>
			public bool Equals(PointD p, PointD q) { return System.Math.Abs(p.x - q.x) <= tolerance && System.Math.Abs(p.y - q.y) <= tolerance; }
			public int GetHashCode(PointD p) { return 0; }
		}

		[Fact]
		public void BspFindsTheNearestPointInItsLeaf()
		{
			List<BSPPoint> points = new List<BSPPoint>();
			for (int x = 0; x < 4; x++)
				for (int y = 0; y < 4; y++)
					points.Add(new BSPPoint(new Vector2(x * 10f, y * 10f)));
			BSPNode root = new BSPNode(points);
			// A 4x4 grid with spacing 10 is split until the leaves are at most 15 wide and high.
			// The leaf holding (21, 29) yields (20, 30) as the nearest point.
			root.RecursiveSplit(15f);

			List<BSPNode> nodes = new List<BSPNode>();
			root.FindAllNodes(nodes);
			Assert.True(nodes.Count > 1);
			BSPNode leaf = root.FindNode(new Vector2(21f, 29f));
			Assert.True(leaf.Width <= 15f && leaf.Height <= 15f);
			Assert.Equal(new Vector2(20f, 30f), root.FindPoint(new Vector2(21f, 29f)).Position);
		}
	}
}
