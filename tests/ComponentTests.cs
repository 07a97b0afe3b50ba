/*
 * Runs single components in a test scene and checks their visible effect after enough frames,
 * using SceneTest's Make to create them and Frames to advance time. One case writes an AudioClip
 * through the EasySave audio serializer and reads it back, and another checks that a header cut
 * short reads as null. Gradient checks feed vertex lists at chosen heights and read back the
 * colours they get. The rest act on a component directly, or through its button, and then check
 * sprites, colours or whether objects still exist.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gamestrap;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ComponentTests : SceneTest
{
	[Fact]
	public void AudioClipRoundTripsThroughEasySave()
	{
		// Three samples of two channels hold six floats, so the six values below fill the clip
		// exactly.
		AudioClip clip = AudioClip.Create("beep", 3, 2, 22050, false);
		clip.SetData(new float[] { 0.1f, -0.2f, 0.3f, -0.4f, 0.5f, -0.6f }, 0);
		var ms = new MemoryStream();
		new ES2_AudioClip().Write(clip, new ES2Writer(ms));
		ms.Position = 0;
		var back = (AudioClip)new ES2_AudioClip().Read(new ES2Reader(ms));
		var data = new float[6];
		back.GetData(data, 0);
		Assert.Equal(("beep", 3, 2, 22050), (back.name, back.samples, back.channels, back.frequency));
		Assert.Equal(new float[] { 0.1f, -0.2f, 0.3f, -0.4f, 0.5f, -0.6f }, data);
	}

	[Fact]
	public void AudioClipHeaderShortOfFiveFieldsGivesNull()
	{
		var ms = new MemoryStream();
		var w = new BinaryWriter(ms);
		// The stream ends after a leading byte, the name and three ints, so the header stops short
		// and Read must give null rather than throw.
		w.Write((byte)4); w.Write("beep"); w.Write(3); w.Write(2); w.Write(22050);
		ms.Position = 0;
		Assert.Null(new ES2_AudioClip().Read(new ES2Reader(ms)));
	}

	/// <summary>
	/// Every vertex sits at x = 0 and starts white, so only its height can decide the colour the
	/// gradient gives it.
	/// </summary>
	static List<UIVertex> Vertices(params float[] ys)
	{
		return ys.Select(y => new UIVertex() { position = new Vector3(0, y, 0), color = Color.white }).ToList();
	}

	[Fact]
	public void GradientPutsBottomColourLowAndTopColourHigh()
	{
		var g = Make<GradientEffect>();
		g.top = new Color(1, 0, 0);
		g.bottom = new Color(0, 0, 1);
		// The quad's heights 0, 10, 10, 0 make the two lowest vertices take the bottom colour and
		// the two highest the top colour.
		var quad = Vertices(0, 10, 10, 0);
		g.ModifyVertices(quad);
		Assert.Equal(new[] { g.bottom, g.top, g.top, g.bottom }, quad.Select(v => v.color));

		var tall = Vertices(20, 15, 10, 5, 0);
		g.ModifyVertices(tall);
		Assert.Equal(g.top, tall[0].color);
		// The heights run from 0 to 20, and tall[3] at y = 5 is a quarter of the way up. Its
		// colour is bottom + (top − bottom) × 0.25 = (0.25, 0, 0.75).
		Assert.Equal(new Color(0.25f, 0, 0.75f), tall[3].color);
		Assert.Equal(g.bottom, tall[4].color);
	}

	[Fact]
	public void GradientOnAMeshThroughTheVertexHelperColoursEachVertex()
	{
		var g = Make<GradientEffect>();
		g.top = new Color(1, 0, 0);
		g.bottom = new Color(0, 0, 1);
		var vh = new VertexHelper();
		// Six vertices form two triangles, and GetUIVertexStream returns them in the order added,
		// so the expected colours follow the heights 10, 10, 0, 0, 10, 0.
		vh.AddUIVertexTriangleStream(Vertices(10, 10, 0, 0, 10, 0));
		g.ModifyMesh(vh);
		var stream = new List<UIVertex>();
		vh.GetUIVertexStream(stream);
		Assert.Equal(new[] { g.top, g.top, g.bottom, g.bottom, g.top, g.bottom }, stream.Select(v => v.color));
	}

	[Fact]
	public void ToggleButtonShowsInitialStateThenFlipsOnClick()
	{
		var t = Make<ToggleButtonIcon>();
		t.onIcon = new Sprite() { name = "on" };
		t.offIcon = new Sprite() { name = "off" };
		t.initialState = true;
		// One frame lets the component apply initialState before the sprite is read.
		Frames(1);
		Assert.Equal("on", t.GetComponent<Image>().sprite.name);
		t.GetComponent<Button>().onClick.Invoke();
		Assert.Equal("off", t.GetComponent<Image>().sprite.name);
	}

	[Fact]
	public void AutoDestroyGoesAfterItsTime()
	{
		var a = Make<AutoDestroy>();
		a.DestroyTime = 0.25f;
		// Two frames must still fall short of 0.25 seconds and a third must pass it. A Unity
		// object converts to false once destroyed.
		Frames(2);
		Assert.True(a.gameObject);
		Frames(1);
		Assert.False(a.gameObject);
	}

	[Fact]
	public void OneShotComponentsDoTheirAction()
	{
		var font = Make<SetFontByAsset>();
		var disabler = Make<Disabler>();
		disabler.Target = new GameObject("panel");
		disabler.DoAction();
		var destroyer = Make<Destoryer>();
		destroyer.Target = new GameObject("old");
		destroyer.DoAction();
		// One frame runs so the destroys take effect; SetFontByAsset is expected to have removed
		// itself.
		Frames(1);
		Assert.False(font);
		Assert.False(disabler.Target.activeSelf);
		Assert.False(destroyer.Target);
	}

	[Fact]
	public void SmallUiComponents()
	{
		var row = Make<LeagueRankRow>();
		row.Lbl = row.gameObject.AddComponent<Text>();
		row.Icon = new GameObject("icon").AddComponent<RawImage>();
		row.SetData(false);
		// SetData(false) greys both label and icon, and SetData(true) turns both back to white.
		Assert.Equal((Color.grey, Color.grey), (row.Lbl.color, row.Icon.color));
		row.SetData(true);
		Assert.Equal((Color.white, Color.white), (row.Lbl.color, row.Icon.color));

		Assert.False(Make<Untouchable>().IsRaycastLocationValid(new Vector2(1, 1), null));

		var wrapper = new RowDataCommonWrapper();
		var sprite = new Sprite();
		wrapper.SetData<Sprite>(sprite);
		Assert.Same(sprite, wrapper.GetData<Sprite>());

		var sample = Make<SampleGridRow>();
		sample.gameObject.AddComponent<Image>();
		// A plain RowDataBase is expected to colour the row's Image yellow.
		sample.SetData(new RowDataBase());
		Assert.Equal(Color.yellow, sample.GetComponent<Image>().color);
	}
}
