/*
 * Checks the path gizmo helper and the data packers. A path component switches itself and its
 * object off when it wakes. It draws yellow arrows between nodes with flag icons until a null
 * node, where it stops with an alert icon; each test reads them back from Gizmos after
 * Engine.DrawGizmos. FloatToByte, IntArray and FloatArray are checked by round trips.
 */
using System;
using UnityEngine;
using Garnomex;
using Xunit;

public class PathAndDataTests : Scene
{
	/// <summary>
	/// Nodes lie in the x-z plane.
	/// </summary>
	static Transform Node(float x, float z)
	{
		Transform t = new GameObject("node").transform;
		t.localPosition = new Vector3(x, 0, z);
		return t;
	}

	[Fact]
	public void PathSwitchesItselfOffAtAwake()
	{
		D_Path path = new GameObject("path").AddComponent<D_Path>();
		Assert.False(path.enabled);
		Assert.False(path.gameObject.activeInHierarchy);
	}

	[Fact]
	public void PathDrawsArrowsAndStopsAtANullNodeWithAnAlert()
	{
		D_Path path = new GameObject("path").AddComponent<D_Path>();
		path.Nodes = new Transform[] { Node(0, 0), Node(5, 0), null, Node(9, 0) };
		Engine.DrawGizmos();

		// The shaft to (5, 0, 0) stops at x 4.25, and the arrow head starts at (4.25, 0, -0.45),
		// compared as text at printed precision.
		Assert.Equal(4, Gizmos.Lines.Count);
		Assert.All(Gizmos.Lines, l => Assert.Equal(Color.yellow, l.color));
		Near(4.25f, 0, Gizmos.Lines[0].to);
		Assert.Equal(new Vector3(4.25f, 0, -0.45f).ToString(), Gizmos.Lines[1].from.ToString());
		Assert.Equal(new Vector3(5, 0, 0), Gizmos.Lines[3].from);
		// Icon names are cut to their middle, dropping 10 leading and 4 trailing characters. The
		// alert sits on (5, 0, 0), the last node before the null.
		Assert.Equal(new[] { "red_flag", "red_flag", "red_flag", "alert_icon" }, Gizmos.Icons.ConvertAll(i => i.name.Substring(10, i.name.Length - 14)));
		Assert.Equal(new Vector3(5, 0, 0), Gizmos.Icons[3].center);

		Gizmos.Lines.Clear();
		path.DrawPath = false;
		Engine.DrawGizmos();
		Assert.Empty(Gizmos.Lines);
	}

	[Fact]
	public void FloatToByteRoundsAndSaturates()
	{
		// 5 in 0..10 is 127.5, which rounds to 128. Values past either end give 255 or 0, and
		// going back, 128 / 255 * 10 = 5.0196.
		Assert.Equal(128, DataTypes.FloatToByte(5, 0, 10));
		Assert.Equal(255, DataTypes.FloatToByte(20, 0, 10));
		Assert.Equal(0, DataTypes.FloatToByte(-1, 0, 10));
		Near(5.0196f, DataTypes.ByteToFloat(128, 0, 10));
	}

	[Fact]
	public void IntArrayRoundTripsThroughBothForms()
	{
		string s = IntArray.ToString(new[] { 10, 255, -1 });
		// The count comes first, then each value in hex, separated by '#', with -1 written as
		// FFFFFFFF.
		Assert.Equal("3#A#FF#FFFFFFFF", s);
		Assert.Equal(new[] { 10, 255, -1 }, IntArray.FromString(s));

		// The ref form fills the front of a longer array and leaves a shorter one untouched. A
		// count above the values present throws.
		int[] dest = { 7, 7, 7, 7 };
		IntArray.FromString(s, ref dest);
		Assert.Equal(new[] { 10, 255, -1, 7 }, dest);
		int[] small = { 7 };
		IntArray.FromString(s, ref small);
		Assert.Equal(new[] { 7 }, small);
		Assert.Throws<IndexOutOfRangeException>(() => IntArray.FromString("3#A"));
	}

	[Fact]
	public void FloatArrayRoundTripsThroughBothForms()
	{
		// Floats, small ones included, come back exactly.
		float[] values = { 0.1f, -2.25f, 1e-7f };
		string s = FloatArray.ToString(values);
		Assert.Equal(values, FloatArray.FromString(s));
		float[] dest = new float[4];
		FloatArray.FromString(s, ref dest);
		Assert.Equal(new[] { 0.1f, -2.25f, 1e-7f, 0 }, dest);
	}
}
