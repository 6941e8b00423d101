/*
 * Builds small road networks of Intersection objects by hand. It checks how
 * IntersectionsController turns bent links into point lists, which crossing it finds nearest,
 * which one it picks next and which two lie closest to the player. Other tests check
 * BendsGenerator's Catmull-Rom spline, the GnatMisc maths and random helpers, and how Skidmarks
 * numbers its sections and builds their mesh.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RoadTests
{
	static Intersection Crossing(string name, float x, float z) {
		GameObject go = new GameObject(name);
		// The height of 3 lets the bend checks show that bend points are laid at y 0.
		go.transform.position = new Vector3(x, 3, z);
		Intersection i = go.AddComponent<Intersection>();
		i.setup = new List<IntersectionSetup>();
		return i;
	}
	static void Link(Intersection a, IntersectionSetup.IntersectionDirections there, Intersection b, IntersectionSetup.IntersectionDirections back, bool bend) {
		// Link adds a matching entry on both ends, so the road can be walked either way.
		a.setup.Add(new IntersectionSetup { direction = there, intersection = b, bend = bend });
		b.setup.Add(new IntersectionSetup { direction = back, intersection = a, bend = bend });
	}

	[Fact]
	public void BendsQueriesAndThePlayersTwoNearestIntersections() {
		using (new Player()) {
			Intersection a = Crossing("A", 0, 0), b = Crossing("B", 20, 20), c = Crossing("C", 20, 60);
			Link(a, IntersectionSetup.IntersectionDirections.right, b, IntersectionSetup.IntersectionDirections.left, true);
			Link(b, IntersectionSetup.IntersectionDirections.top, c, IntersectionSetup.IntersectionDirections.bottom, false);
			// The bends are read right after AddComponent, so the controller builds them from
			// links that must already exist.
			IntersectionsController roads = new GameObject("Roads").AddComponent<IntersectionsController>();

			List<Vector3> bend = roads.bends[1];
			// Only the A–B link is bent: one bend with id 1 and seven points from A to B. Its
			// middle point (4.95, 15.05) lies off the straight diagonal.
			Assert.Equal(7, bend.Count);
			Assert.Equal(new Vector3(0, 0, 0), bend[0]);
			Assert.Equal(new Vector3(20, 0, 20), bend[6]);
			Assert.Equal(4.95f, bend[3].x, 2);
			Assert.Equal(15.05f, bend[3].z, 2);
			Assert.Single(roads.bends);
			// B's entry 0 is its link back to A; it carries bendId 1 without bendStart.
			Assert.True(a.setup[0].bendStart && !b.setup[0].bendStart && b.setup[0].bendId == 1);
			Assert.Equal(bend[3], roads.GetBendMiddlePoint(a.setup, b));
			Assert.Null(roads.GetBendMiddlePoint(b.setup, c));

			// (18, 25) lies about 5.4 from B and over 35 from C.
			Assert.Same(b, roads.NearestIntersection(new Vector3(18, 0, 25)));
			var bends = new List<string>();
			// Entering B from A leaves only the straight road to C, so no bend is reported; from C
			// only the bent road to A remains.
			Assert.Same(c, roads.NextRandomIntersection(a, b, (id, start) => bends.Add(id + " " + start)));
			Assert.Empty(bends);
			Assert.Same(a, roads.NextRandomIntersection(c, b, (id, start) => bends.Add(id + " " + start)));
			Assert.Equal(new[] { "1 True" }, bends);
			Intersection d = Crossing("D", 60, 60);
			c.setup.Add(new IntersectionSetup { direction = IntersectionSetup.IntersectionDirections.right, intersection = d });
			// D is linked one way only; from B into C it is the one exit besides going back.
			Assert.Same(d, roads.NextRandomIntersection(b, c, (id, start) => bends.Add(id + " " + start)));

			Transform player = new GameObject("Player").transform;
			player.position = new Vector3(0, 0, -3);
			// At (0, -3) the player is 3 from A and about 29 from B, with C farther still.
			Assert.Equal(new[] { a, b }, roads.PlayerPosition(player));
		}
	}

	[Fact]
	public void CatmullRomPassesThroughItsNodes() {
		// A single node gives no points; two nodes with two steps give four, ending on the second
		// node.
		Assert.Empty(BendsGenerator.CalculateCatmullRom(new[] { Vector3.zero }, 2));
		List<Vector3> line = BendsGenerator.CalculateCatmullRom(new[] { Vector3.zero, new Vector3(3, 0, 0) }, 2);
		Assert.Equal(4, line.Count);
		Assert.Equal(new Vector3(3, 0, 0), line[3]);
		Assert.True(line.All(p => p.y == 0 && p.z == 0));
		List<Vector3> curve = BendsGenerator.CalculateCatmullRom(new[] { Vector3.zero, new Vector3(5, 0, 5), new Vector3(10, 0, 0) }, 3);
		Assert.Equal(9, curve.Count);
		// Three nodes with three steps give nine points, with the middle node at index 4.
		Assert.Equal(new Vector3(5, 0, 5), curve[4]);
	}

	[Fact]
	public void GnatMiscMathsAndRandomHelpers() {
		// The result stays in [0, 5): -1 gives 4, -0.5 gives 4.5 and 7 gives 2.
		Assert.Equal(4, GnatMisc.mod(-1, 5));
		Assert.Equal(4.5f, GnatMisc.mod(-0.5f, 5f));
		Assert.Equal(2, GnatMisc.mod(7, 5));
		System.Random random = new System.Random();
		var picks = new HashSet<int>();
		var orders = new HashSet<string>();
		for (int i = 0; i < 300; i++) {
			// NextExcluding(3, 1) never yields 1, and the set form draws from 0, 3 and 4 only.
			Assert.NotEqual(1, random.NextExcluding(3, 1));
			picks.Add(random.NextExcluding(5, new[] { 1, 2 }));
			orders.Add(string.Concat(GnatMisc.RandomPermutation(new[] { 0, 1, 2 })));
		}
		// Every allowed value and every order comes up.
		Assert.Equal(new[] { 0, 3, 4 }, picks.OrderBy(x => x));
		Assert.Equal(6, orders.Count);
		// Sorting each order's digits gives 012, so each order is a permutation of the three
		// items.
		Assert.All(orders, order => Assert.Equal("012", string.Concat(order.OrderBy(c => c))));
		Assert.Contains(GnatMisc.RandomEnumValue<ParkingArea.ParkingAreaTypes>(), (ParkingArea.ParkingAreaTypes[])System.Enum.GetValues(typeof(ParkingArea.ParkingAreaTypes)));
		// ProjectOntoPlane drops the component along up, and Project keeps only that component.
		Assert.Equal(new Vector3(1, 0, 2), new Vector3(1, 5, 2).ProjectOntoPlane(Vector3.up));
		Assert.Equal(new Vector3(0, 5, 0), new Vector3(1, 5, 2).Project(Vector3.up));
		// (4, 3, 0) lies 3 from the line along x.
		Assert.Equal(3, GnatMisc.DistanceFromLine(Vector3.zero, new Vector3(10, 0, 0), new Vector3(4, 3, 0)), 4);
		// About up, AngleDir gives 1 for right, -1 for left and 0 straight ahead.
		Assert.Equal(1, GnatMisc.AngleDir(Vector3.forward, Vector3.right, Vector3.up));
		Assert.Equal(-1, GnatMisc.AngleDir(Vector3.forward, -Vector3.right, Vector3.up));
		Assert.Equal(0, GnatMisc.AngleDir(Vector3.forward, Vector3.forward, Vector3.up));
	}

	[Fact]
	public void SkidmarksChainSectionsInARingAndBuildQuads() {
		using (var player = new Player()) {
			GameObject go = new GameObject("Marks");
			// The object is inactive while maxMarks is set, so the component wakes with 4.
			go.SetActive(false);
			Skidmarks marks = go.AddComponent<Skidmarks>();
			marks.maxMarks = 4;
			go.SetActive(true);
			int first = marks.AddSkidMark(Vector3.zero, Vector3.up, 2, 0.5f, -1);
			// A first mark with -1 opens section 0, a chained one gets 1, and a negative third
			// argument returns -1.
			Assert.Equal(new[] { 0, 1, -1 }, new[] { first, marks.AddSkidMark(Vector3.forward, Vector3.up, 0.5f, 0.5f, first), marks.AddSkidMark(Vector3.forward, Vector3.up, -1, 0.5f, 1) });
			player.Do("wait 0.02");
			Mesh mesh = go.GetComponent<MeshFilter>().mesh;
			Assert.Equal(4, mesh.vertices.Length);
			Assert.Equal(6, mesh.triangles.Length);
			// Width 0.5 puts the vertex 0.25 to the side and 0.02 above along the normal, at the
			// second mark.
			Assert.Equal(new Vector3(-0.25f, 0.02f, 1), mesh.vertices[0]);
			Assert.Equal(1, mesh.colors[0].a);
			int last = 1;
			for (int i = 2; i < 7; i++) last = marks.AddSkidMark(Vector3.forward * i, Vector3.up, 1, 0.5f, last);
			// Five more chained marks bring the index to 6, past maxMarks, and the mesh then holds
			// eight vertices.
			Assert.Equal(6, last);
			player.Do("wait 0.02");
			Assert.Equal(8, mesh.vertices.Length);
		}
	}
}
