/*
 * Runs single engine behaviours through the project's scripts: a mouse press reaching a collider
 * button, a coroutine timed on game time, bufferme persisting across a host reset, a
 * corner-anchored object following the screen size, and a barcode drawn to a texture that ZXing
 * then decodes.
 */
using System.Linq;
using CielaSpike.Unity.Barcode;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine and plug-in stand-ins at work through the project's own scripts.
public class EngineTests : AppTest
{
	static Camera MakeMainCamera()
	{
		var cam = new GameObject("Main Camera").AddComponent<Camera>();
		cam.tag = "MainCamera";
		cam.orthographic = true;
		// With an orthographic size of 5 the view is 10 units high and centred on the origin, so
		// the visible corners sit at ±5 vertically.
		cam.orthographicSize = 5f;
		cam.transform.position = new Vector3(0f, 0f, -10f);
		return cam;
	}

	[Fact]
	public void ButtonswapSubclassIsPressedAndFindsItsInactiveGrandchild()
	{
		MakeMainCamera();
		var button = new GameObject("continue");
		var holder = new GameObject("holder");
		holder.transform.SetParent(button.transform);
		var off = new GameObject("off");
		off.transform.SetParent(holder.transform);
		off.SetActive(false);
		button.AddComponent<BoxCollider>();
		button.AddComponent<button_continueendofgame>();
		// Adding the button component has already set the inactive grandchild active again.
		Assert.True(off.activeSelf);

		Host.Frame();
		// Pressing and releasing at the screen centre hits the BoxCollider at the origin, which
		// the camera faces.
		Vector3 centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		Host.MouseDown(centre);
		Host.Frame();
		Host.MouseUp(centre);
		Assert.True(Host.RunUntil(() => bufferme.GetInt("ContinueGame") == 1, 2f));
	}

	[Fact]
	public void CoroutineScriptWaitsGameTimeThenMoves()
	{
		var go = new GameObject("banner", typeof(RectTransform));
		var showAndGo = go.AddComponent<ShowAndGo>();
		showAndGo.Seconds = 2;
		Host.RunFor(1.5f);
		Assert.Equal(Vector2.zero, go.GetComponent<RectTransform>().anchoredPosition);
		// Another second plus 100 frames' worth of time lets the move finish at y = 200.
		Host.RunFor(1f + 100 * Time.deltaTime);
		Assert.Equal(200f, go.GetComponent<RectTransform>().anchoredPosition.y, 3);
	}

	[Fact]
	public void BuffermeValuesPersistThroughPlayerPrefs()
	{
		bufferme.SetString("newinterface_login", "someone@example.com");
		bufferme.SetInt("gamesplayed", 3);
		bufferme.Save();
		// After a host reset the values must come back from the saved preferences, not from
		// memory.
		Host.Reset();
		Host.SetDataFolder(DataFolder);
		Assert.Equal("someone@example.com", bufferme.GetString("newinterface_login"));
		Assert.Equal(3, bufferme.GetInt("gamesplayed"));
	}

	[Fact]
	public void LayoutHelperFollowsTheScreenCorner()
	{
		Host.SetScreen(1080, 1920);
		MakeMainCamera();
		var corner = new GameObject("corner");
		corner.transform.position = new Vector3(0f, 0f, 3f);
		corner.AddComponent<adaptNE>();
		// On a 1080x1920 portrait screen the top-right corner lies at x = 5 * 1080 / 1920 = 2.8125
		// and y = 5, and z is kept at 3.
		Assert.Equal(new Vector3(5f * 1080f / 1920f, 5f, 3f), corner.transform.position);

		Host.SetScreen(1920, 1080);
		Host.Frame();
		// Turning the screen to 1920x1080 moves the corner to x = 5 * 1920 / 1080 ≈ 8.889 after
		// one frame.
		Assert.Equal(5f * 1920f / 1080f, corner.transform.position.x, 3);
	}

	[Fact]
	public void BarcodeCreatorDrawsACode128ThatDecodesBack()
	{
		var image = new GameObject("code", typeof(RectTransform)).AddComponent<Image>();
		var creator = new GameObject("creator").AddComponent<barcodeCreator>();
		creator.image = image;
		Host.Frame();

		Texture2D tex = image.sprite.texture;
		var reader = new ZXing.BarcodeReaderGeneric();
		var pixels = tex.GetPixels32();
		// Each pixel's alpha is dropped, leaving three bytes per pixel in RGB24 order for ZXing's
		// luminance source.
		var rgb = pixels.SelectMany(c => new[] { c.r, c.g, c.b }).ToArray();
		var result = reader.Decode(new ZXing.RGBLuminanceSource(rgb, tex.width, tex.height, ZXing.RGBLuminanceSource.BitmapFormat.RGB24));
		Assert.NotNull(result);
		Assert.Equal("A0010012132A", result.Text);
	}
}
