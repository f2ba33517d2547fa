/*
 * Drives the interface components through their public fields, buttons and sliders, then checks
 * the scene state they leave. Each test builds objects with the Scenes helpers, feeds mouse, key
 * and axis input through Host and advances frames or seconds so Update-driven components can
 * react; the constructor clears Host between tests. Variant, InfoButton and ColorPicker build the
 * recurring setups, and the colour tests trace RGB and HSV through six sliders.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InterfaceTests
{
	public InterfaceTests() { Host.Clear(); }

	/// <summary>
	/// Makes a variant for one key and value, starting off, with a child model whose activeSelf
	/// tells whether the variant is shown.
	/// </summary>
	static UA_ONOFF Variant(string key, string value)
	{
		UA_ONOFF onoff = Scenes.Make<UA_ONOFF>("Variant" + value);
		onoff.Key = key;
		onoff.Value = value;
		onoff.InitialOn = false;
		SceneParts.Child(onoff.gameObject, "Model" + value, Vector3.zero);
		return onoff;
	}

	/// <summary>
	/// Returns the Button on the info button's object, which tests click to pick that value.
	/// </summary>
	static Button InfoButton(string key, string value)
	{
		UA_InfoButton info = Scenes.Make<UA_InfoButton>("Set" + value);
		info.Key = key;
		info.Value = value;
		return info.GetComponent<Button>();
	}

	[Fact]
	public void InfoButtonShowsTheMatchingVariantsAndSwapsMaterials()
	{
		UA_ONOFF a = Variant("Roof", "A"), b = Variant("Roof", "B"), c = Variant("Roof", "C");
		c.InitialOn = true;
		MeshRenderer roof = Scenes.Make<MeshRenderer>("Roof");
		UA_SetMaterial setB = roof.gameObject.AddComponent<UA_SetMaterial>();
		setB.Key = "Roof";
		setB.Value = "B";
		setB.material = new Material((Shader)null) { name = "Tiles" };
		Button toA = InfoButton("Roof", "A"), toB = InfoButton("Roof", "B");
		Host.Frame();
		Assert.False(a.transform.GetChild(0).gameObject.activeSelf);
		Assert.True(c.transform.GetChild(0).gameObject.activeSelf);
		// Picking a value shows only the variants with that value for the key; C, shown at start,
		// is hidden too.
		toA.onClick.Invoke();
		Assert.True(a.transform.GetChild(0).gameObject.activeSelf);
		Assert.False(c.transform.GetChild(0).gameObject.activeSelf);
		Assert.False(b.transform.GetChild(0).gameObject.activeSelf);
		toB.onClick.Invoke();
		Assert.False(a.transform.GetChild(0).gameObject.activeSelf);
		Assert.True(b.transform.GetChild(0).gameObject.activeSelf);
		// The setter for B puts its own material instance on the renderer.
		Assert.Same(setB.material, roof.sharedMaterial);
	}

	[Fact]
	public void GlobalTagEvaluatesListsAndTheEmptyValue()
	{
		UA_GlobalTag tags = UA_Singleton<UA_GlobalTag>.Instance;
		Assert.True(tags.Evaluate("NeverSet", ""));
		tags.SetData("Floor", "B");
		// The list is split on commas and compared case-sensitively, so B matches A,B but not a,b;
		// once the key is set the empty value no longer matches.
		Assert.True(tags.Evaluate("Floor", "A,B"));
		Assert.False(tags.Evaluate("Floor", "a,b"));
		Assert.False(tags.Evaluate("Floor", ""));
	}

	[Fact]
	public void MaterialChooserListsOneEntryPerImageFile()
	{
		string dir = Directory.CreateTempSubdirectory().FullName;
		Host.DataPath = Path.Combine(dir, "data");
		string folder = Path.Combine(dir, "data", "ExternalTextures");
		Directory.CreateDirectory(folder);
		File.WriteAllBytes(Path.Combine(folder, "brick.png"), new Texture2D(4, 2).EncodeToPNG());
		File.WriteAllBytes(Path.Combine(folder, "wood.png"), new Texture2D(8, 8).EncodeToPNG());
		// The text file yields no entry, so two images give two entries named by file name without
		// extension.
		File.WriteAllText(Path.Combine(folder, "notes.txt"), "not an image");

		MeshRenderer wall = Scenes.Make<MeshRenderer>("Wall");
		UA_CreateMaterialFromTextureFile files = wall.gameObject.AddComponent<UA_CreateMaterialFromTextureFile>();
		files.BaseMaterial = new Material((Shader)null);
		GameObject template = Scenes.Ui<RawImage>("Entry", Vector3.zero, new Vector2(50, 20)).gameObject;
		template.AddComponent<UA_InfoButton>();
		Scenes.Ui<Text>("Label", Vector3.zero, new Vector2(50, 20), template.transform);
		template.SetActive(false);
		UA_SetMaterialUIGenerator chooser = Scenes.Ui<UA_SetMaterialUIGenerator>("Chooser", Vector3.zero, new Vector2(200, 200));
		chooser.UITemplate = template;
		chooser.TargetParentUI = Scenes.Ui<RectTransform>("List", Vector3.zero, new Vector2(200, 200));
		chooser.gameObject.SetActive(false);
		UA_3DUIChangeMaterialButton open = Scenes.Make<UA_3DUIChangeMaterialButton>("Open");
		open.materialUI = chooser;
		open.ChangeObject = wall.transform;
		Host.Frame();

		open.DoClick();
		Host.Frame();
		Assert.Equal(2, chooser.TargetParentUI.childCount);
		Assert.Equal(new[] { "brick", "wood" }, chooser.TargetParentUI.GetComponentsInChildren<Text>().Select(t => t.text).OrderBy(t => t));
		// Each entry shows its image, so the 8 by 8 wood file keeps width 8.
		RawImage wood = chooser.TargetParentUI.GetComponentsInChildren<RawImage>().Single(r => r.GetComponentInChildren<Text>().text == "wood");
		Assert.Equal(8, wood.texture.width);
		wood.GetComponent<Button>().onClick.Invoke();
		Assert.Equal("wood", wall.sharedMaterial.name);
	}

	static UA_ColorGUI ColorPicker(out Slider[] sliders)
	{
		// Slider indices 0 to 5 are R, G, B, H, S, V; the hue bar is 256 by 256, placed at (200,
		// 200).
		UA_ColorGUI gui = Scenes.Make<UA_ColorGUI>("Picker");
		gui.gameObject.AddComponent<UA_MouseEvents>();
		sliders = Enumerable.Range(0, 6).Select(i => Scenes.Make<Slider>("Slider" + i)).ToArray();
		gui.RSlider = sliders[0]; gui.GSlider = sliders[1]; gui.BSlider = sliders[2];
		gui.HSlider = sliders[3]; gui.SSlider = sliders[4]; gui.VSlider = sliders[5];
		gui.ColorBar = Scenes.Ui<RawImage>("HueBar", new Vector3(200, 200, 0), new Vector2(256, 256));
		gui.RGBInfoText = Scenes.Make<Text>("Info");
		return gui;
	}

	[Fact]
	public void ColourPickerKeepsRgbHsvHueBarAndMaterialInStep()
	{
		Slider[] s;
		UA_ColorGUI gui = ColorPicker(out s);
		MeshRenderer box = Scenes.Make<MeshRenderer>("Box");
		box.sharedMaterial = new Material((Shader)null) { color = new Color(0.2f, 0.4f, 0.8f) };
		UA_3DUIChangeColorButton open = Scenes.Make<UA_3DUIChangeColorButton>("Open");
		open.target = box;
		open.colorGUI = gui;
		Host.Frame();
		// The bar runs hue along x and value along y in steps of 1/256: pixel (0, 0) is black,
		// pixel (0, 255) red at 255/256.
		Assert.Equal(new Color(0, 0, 0), ((Texture2D)gui.ColorBar.texture).GetPixel(0, 0));
		Assert.Equal(255 / 256f, ((Texture2D)gui.ColorBar.texture).GetPixel(0, 255).r, 4);

		open.DoClick();
		// From (0.2, 0.4, 0.8): V is the maximum 0.8, S = (0.8 − 0.2) / 0.8 = 0.75, and with blue
		// largest H = 60 × (4 + (0.2 − 0.4) / 0.6) = 220 degrees.
		Assert.Equal(220 / 360f, s[3].value, 4);
		Assert.Equal(0.75f, s[4].value, 4);
		Assert.Equal(0.8f, s[5].value, 4);
		s[4].value = 0.5f;
		// With S at 0.5 the minimum is 0.8 × 0.5 = 0.4 for red; hue 220 lies between 180 and 240,
		// so green = 0.4 + 0.4 × 20 / 60 = 0.533, which is 0.8 / 1.5.
		Assert.Equal(0.4f, box.sharedMaterial.color.r, 4);
		Assert.Equal(0.8f / 1.5f, box.sharedMaterial.color.g, 4);
		Assert.Equal(0.8f, box.sharedMaterial.color.b, 4);
		// Each slider change recomputes at once; after R 1, B 0, G 1 the colour is yellow, hue 60
		// degrees or 1/6, and the info text shows 0 to 255 integers.
		s[0].value = 1;
		s[2].value = 0;
		s[1].value = 1;
		Assert.Equal(new Color(1, 1, 0), box.sharedMaterial.color);
		Assert.Equal(1 / 6f, s[3].value, 4);
		Assert.Equal("RGB = (255,255,0)", gui.RGBInfoText.text);
		// Hue 0.5 is 180 degrees with S and V at 1, giving cyan, and the RGB sliders follow.
		s[3].value = 0.5f;
		Assert.Equal(new[] { 0f, 1f, 1f }, s.Take(3).Select(x => x.value));
		Assert.Equal(new Color(0, 1, 1), box.sharedMaterial.color);

		// Hue bar: x is the hue, y the value; press 3/4 across at the top.
		Host.MousePosition = new Vector3(72 + 192, 72 + 255, 0);
		Host.SetMouseButton(0, true);
		Host.Frame();
		// Offsets are from 72, which is 200 minus half of 256. Dragging on to offset 256 while
		// held keeps updating: x 192 / 256 = 0.75, or 270 degrees, and y 256 / 256 gives value 1,
		// so the colour is (0.5, 0, 1).
		Host.MousePosition = new Vector3(72 + 192, 72 + 256, 0);
		Host.Frame();
		Host.SetMouseButton(0, false);
		Assert.Equal(0.75f, s[3].value, 2);
		Assert.Equal(new Color(0.5f, 0, 1), box.sharedMaterial.color);

		// A button with no picker assigned does nothing.
		open.colorGUI = null;
		open.DoClick();
	}

	[Fact]
	public void HsvAndRgbConversions()
	{
		Slider[] s;
		UA_ColorGUI gui = ColorPicker(out s);
		Host.Frame();
		Material m = new Material((Shader)null) { color = new Color(1, 0, 0.5f) };
		gui.SetMaterial(m);
		// A slider reports only a change, so blue moves off 0.5 and back to force a recompute of
		// (1, 0, 0.5): red is largest, green smallest, so H = 60 × (0 − 0.5) / 1 = −30, wrapped to
		// 330 degrees.
		s[2].value = 0.49f;
		s[2].value = 0.5f;
		Assert.Equal(330 / 360f, s[3].value, 4);
		// Grey has no hue or saturation, so H and S read 0 and V 0.5.
		s[0].value = 0.5f; s[1].value = 0.5f; s[2].value = 0.5f;
		Assert.Equal(new[] { 0f, 0f, 0.5f }, s.Skip(3).Select(x => x.value));
		s[0].value = 0; s[1].value = 0; s[2].value = 0;
		Assert.Equal(0, s[5].value);
		s[4].value = 0;
		s[5].value = 0.25f;
		Assert.Equal(new Color(0.25f, 0.25f, 0.25f), m.color);
		s[4].value = 1;
		s[5].value = 1;
		// Hue 1 is 360 degrees, which wraps to red.
		s[3].value = 1;
		Assert.Equal(new Color(1, 0, 0), m.color);
	}

	[Fact]
	public void ThreeDButtonHoversPressesAndClicksOnRelease()
	{
		Camera cam = Scenes.Make<Camera>("Camera", new Vector3(0, 0, -10));
		UA_3DUISystem system = cam.gameObject.AddComponent<UA_3DUISystem>();
		// Only colliders on layer 8, the single bit in this mask, are hit, so both 3D controls go
		// on layer 8.
		system.collisionLayer = 1 << 8;
		UA_3DUIButton button = Scenes.Make<UA_3DUIButton>("Button3D");
		button.gameObject.AddComponent<BoxCollider>();
		button.gameObject.layer = 8;
		button.button2D = Scenes.Make<Button>("Button2D");
		int clicks = 0;
		button.button2D.onClick.AddListener(() => clicks++);
		UA_3DUICheckBox check = Scenes.Make<UA_3DUICheckBox>("Check", new Vector3(3, 0, 0));
		check.gameObject.AddComponent<BoxCollider>();
		check.gameObject.AddComponent<MeshRenderer>();
		check.gameObject.layer = 8;
		check.OffMaterial = new Material((Shader)null);
		Host.Frame();

		Host.MousePosition = new Vector3(960, 540, 0);
		Host.Frame();
		Assert.Equal(UA_3DUIBase.UA_3DUISTATE.HOVER, button.GetState());
		Host.SetMouseButton(0, true);
		Host.Frame();
		Assert.Equal(UA_3DUIBase.UA_3DUISTATE.PRESS, button.GetState());
		// Pressing alone does not click; the 2D button's listener runs on release.
		Assert.Equal(0, clicks);
		Host.SetMouseButton(0, false);
		Host.Frame();
		Assert.Equal(1, clicks);
		Host.MousePosition = new Vector3(0, 0, 0);
		Host.Frame();
		Assert.Equal(UA_3DUIBase.UA_3DUISTATE.NORMAL, button.GetState());

		Vector3 onCheck = cam.WorldToScreenPoint(check.transform.position);
		Host.MousePosition = onCheck;
		Host.Frame();
		// The check box is hovered a frame before the click; one click leaves it unchecked showing
		// the off material.
		Scenes.Click(0, onCheck);
		Assert.False(check.CurrentCheck);
		Assert.Same(check.OffMaterial, check.GetComponent<Renderer>().sharedMaterial);
	}

	[Fact]
	public void ToggleGroupKeepsOneSelected()
	{
		UA_ToggleButtonGroup group = Scenes.Make<RectTransform>("Group").gameObject.AddComponent<UA_ToggleButtonGroup>();
		UA_ToggleButton[] toggles = new UA_ToggleButton[3];
		for (int i = 0; i < 3; i++)
		{
			toggles[i] = Scenes.Ui<UA_ToggleButton>("Toggle" + i, Vector3.zero, new Vector2(10, 10), group.transform);
			toggles[i].GetComponent<Button>().targetGraphic = toggles[i].gameObject.AddComponent<Image>();
			toggles[i].SyncUI = new List<Transform> { new GameObject("Panel" + i).transform };
		}
		// Selected is set before the first frame, and the group then takes this toggle as its last
		// selected button.
		toggles[2].Selected = true;
		Host.Frame();
		Assert.Same(toggles[2].GetComponent<Button>(), group.LastSelectedButton);
		// One click deselects the others, shows only its synced panel and tints its Image, set as
		// target graphic, with the group's toggle colour.
		toggles[0].GetComponent<Button>().onClick.Invoke();
		Assert.Equal(new[] { true, false, false }, toggles.Select(t => t.Selected));
		Assert.Equal(new[] { true, false, false }, toggles.Select(t => t.SyncUI[0].gameObject.activeSelf));
		Assert.Equal(new[] { group.ToggleColor, group.NormalColor, group.NormalColor }, toggles.Select(t => t.GetComponent<Image>().color));
	}

	[Fact]
	public void FadeAndSlidePanelsShowOnHoverAndHideAfterTheirStay()
	{
		UA_UIFade fade = Scenes.Ui<UA_UIFade>("Fade", new Vector3(100, 100, 0), new Vector2(100, 100));
		fade.OtherArea = new List<RectTransform>();
		Image image = Scenes.Ui<Image>("Image", new Vector3(100, 100, 0), new Vector2(100, 100), fade.transform);
		UA_UISlide slide = Scenes.Ui<UA_UISlide>("Slide", new Vector3(500, 100, 0), new Vector2(100, 100));
		slide.SlideOutPos = new Vector2(-80, 0);
		RectTransform drawer = Scenes.Ui<RectTransform>("Drawer", new Vector3(500, 100, 0), new Vector2(100, 100), slide.transform);
		// Far from both panels, after 1 s the fade image rests at alpha 0.1 and the drawer at its
		// slide-out x of −80.
		Host.MousePosition = new Vector3(900, 900, 0);
		Host.Run(1);
		Assert.Equal(0.1f, image.color.a, 3);
		Assert.Equal(-80, drawer.localPosition.x, 2);

		// (60, 60) is inside the 100 by 100 fade panel around (100, 100), so it fades fully in.
		Host.MousePosition = new Vector3(60, 60, 0);
		Host.Run(1);
		Assert.Equal(1, image.color.a, 3);
		// (460, 100) is inside the slide panel around (500, 100), pulling the drawer in to x 0.
		Host.MousePosition = new Vector3(460, 100, 0);
		Host.Run(2);
		Assert.Equal(0, drawer.localPosition.x, 2);
		Host.MousePosition = new Vector3(900, 900, 0);
		// After leaving, the drawer is still in at 0.9 s and back at −80 by 2.4 s.
		Host.Run(0.9f);
		Assert.Equal(0, drawer.localPosition.x, 2);
		Host.Run(1.5f);
		Assert.Equal(-80, drawer.localPosition.x, 2);
	}

	[Fact]
	public void OverlayPanelsToggleByKeyCloseByButtonAndByClickOutside()
	{
		UA_ONOFF2DGUI overlay = Scenes.Ui<UA_ONOFF2DGUI>("Overlay", new Vector3(100, 100, 0), new Vector2(100, 100));
		overlay.Key = KeyCode.Tab;
		overlay.gameObject.AddComponent<UA_UIOFFClickOutside>();
		UA_UIFadeIn panel = Scenes.Ui<UA_UIFadeIn>("Panel", new Vector3(100, 100, 0), new Vector2(100, 100), overlay.transform);
		Image image = panel.gameObject.AddComponent<Image>();
		UA_OFFGUI close = Scenes.Make<UA_OFFGUI>("Close");
		Host.Run(0.2f);
		Assert.False(panel.gameObject.activeSelf);

		// One frame of Tab opens the panel, whose fade-in reaches full alpha within 1 s.
		Host.SetKey(KeyCode.Tab, true);
		Host.Frame();
		Host.SetKey(KeyCode.Tab, false);
		Host.Run(1);
		Assert.True(panel.gameObject.activeSelf);
		Assert.Equal(1, image.color.a, 2);
		close.GetComponent<Button>().onClick.Invoke();
		Host.Run(1);
		Assert.False(panel.gameObject.activeSelf);

		overlay.SetONOFF(true);
		Host.Run(1);
		// (120, 120) falls inside the overlay around (100, 100) and keeps it open; (500, 500)
		// falls outside and closes it.
		Scenes.Click(0, new Vector3(120, 120, 0));
		Host.Run(1);
		Assert.True(panel.gameObject.activeSelf);
		Scenes.Click(0, new Vector3(500, 500, 0));
		Host.Run(1);
		Assert.False(panel.gameObject.activeSelf);
	}

	[Fact]
	public void RightClickTogglesThreeDPanelsAndPopupMenuOpensOneSubPanel()
	{
		UA_ONOFF3DGUI gui3d = Scenes.Make<UA_ONOFF3DGUI>("Panel3D");
		GameObject child = SceneParts.Child(gui3d.gameObject, "Sign", Vector3.zero);
		UI_POPUPMenu menu = Scenes.Ui<UI_POPUPMenu>("Menu", new Vector3(100, 500, 0), new Vector2(100, 300));
		menu.MenuArea = Scenes.Ui<RectTransform>("MenuArea", new Vector3(100, 500, 0), new Vector2(100, 300));
		menu.ClickArea = Scenes.Ui<RectTransform>("ClickArea", new Vector3(300, 500, 0), new Vector2(500, 300));
		menu.uiList = new List<MenuButtonAndUI>();
		for (int i = 0; i < 2; i++)
			menu.uiList.Add(new MenuButtonAndUI { button = Scenes.Make<Button>("Item" + i), MenuUI = Scenes.Ui<RectTransform>("Sub" + i, new Vector3(300, 500, 0), new Vector2(200, 200)) });
		Host.MousePosition = new Vector3(900, 900, 0);
		Host.Run(1);
		Assert.False(child.activeSelf);
		// Mouse button 1, the right button, turns the 3D panel's child on wherever it is pressed.
		Scenes.Click(1, new Vector3(900, 900, 0));
		Assert.True(child.activeSelf);

		// Hovering the menu area opens the menu, seen as scale x of 1.
		Host.MousePosition = new Vector3(100, 500, 0);
		Host.Run(1);
		Assert.Equal(1, menu.transform.localScale.x, 2);
		menu.uiList[1].button.onClick.Invoke();
		Host.Run(1);
		Assert.True(menu.uiList[1].MenuUI.gameObject.activeSelf);
		Assert.False(menu.uiList[0].MenuUI.gameObject.activeSelf);
		// (900, 900) lies outside the click area, which spans 50 to 550 across and 350 to 650 up,
		// so the sub panel closes and the menu folds to scale 0.
		Scenes.Click(0, new Vector3(900, 900, 0));
		Host.Run(1);
		Assert.False(menu.uiList[1].MenuUI.gameObject.activeSelf);
		Assert.Equal(0, menu.transform.localScale.x, 2);
	}

	[Fact]
	public void SmallButtons()
	{
		UA_InputSlider pair = Scenes.Make<UA_InputSlider>("Pair");
		pair.slider = Scenes.Make<Slider>("Slider");
		pair.slider.maxValue = 10;
		pair.inputfield = Scenes.Make<InputField>("Field");
		pair.DefaultValue = 4;
		UA_InvokeButton forward = Scenes.Make<UA_InvokeButton>("Forward");
		forward.b = Scenes.Make<UA_Exit>("Exit").GetComponent<Button>();
		UA_SunLight sun = Scenes.Make<UA_SunLight>("Sun");
		UA_SetSunTime noon = Scenes.Make<UA_SetSunTime>("Noon");
		noon.Year = 2020; noon.Month = 6; noon.Day = 21; noon.Hour = 12; noon.Minute = 30;
		Host.Frame();

		pair.slider.value = 7;
		Assert.Equal("7", pair.inputfield.text);
		// Typed text moves the slider only when it fits the range: 2.5 is taken, 12 exceeds the
		// maximum of 10 and is ignored.
		pair.inputfield.text = "2.5";
		Assert.Equal(2.5f, pair.slider.value);
		pair.inputfield.text = "12";
		Assert.Equal(2.5f, pair.slider.value);
		// Ending the edit with an empty field resets the slider to DefaultValue 4.
		pair.inputfield.text = "";
		pair.inputfield.onEndEdit.Invoke("");
		Assert.Equal(4, pair.slider.value);

		// The invoke button forwards its click to the exit button, which asks the host to quit.
		forward.GetComponent<Button>().onClick.Invoke();
		Assert.True(Host.QuitCalled);
		noon.GetComponent<Button>().onClick.Invoke();
		Assert.Equal(new System.DateTime(2020, 6, 21, 12, 30, 0), sun.GetTime());
	}

	/// <summary>
	/// Records the events from the base class's left-button tracking, which runs when Update calls
	/// OnUpdate.
	/// </summary>
	class Clicker : MonoBehaviorBase
	{
		public List<string> events = new List<string>();
		void Start()
		{
			OnLButtonDown += () => events.Add("down");
			OnLButtonUp += () => events.Add("up");
			OnLButtonClick += () => events.Add("click");
			OnLButtonDblClick += () => events.Add("double");
		}
		void Update() { OnUpdate(); }
	}

	[Fact]
	public void MouseEventsAndMonoBehaviorBaseTellClicksDoubleClicksAndWheel()
	{
		UA_MouseEvents mouse = Scenes.Make<UA_MouseEvents>("Mouse");
		List<string> seen = new List<string>();
		Clicker clicker = mouse.gameObject.AddComponent<Clicker>();
		Host.Run(1);
		mouse.OnLeftMouseButtonClick += () => seen.Add("click");
		mouse.OnLeftMouseButtonDoubleClick += () => seen.Add("double");
		mouse.OnMouseWheel += () => seen.Add("wheel " + mouse.MouseWheelDelta);
		Vector3 at = new Vector3(10, 10, 0);
		// Two quick clicks give click then double, the second only as double; after 1 s a third
		// click counts alone; a 0.3 s press gives no click; the wheel axis 0.5 arrives through
		// MouseWheelDelta.
		Scenes.Click(0, at);
		Scenes.Click(0, at);
		Host.Run(1);
		Scenes.Click(0, at);
		Host.Run(1);
		Scenes.Drag(0, at, at, 0.3f);
		Host.SetMouseButton(0, false);
		Host.Frame();
		Host.SetAxis("Mouse ScrollWheel", 0.5f);
		Host.Frame();
		Assert.Equal(new[] { "click", "double", "click", "wheel 0.5" }, seen);

		// Its double click is timed by the wall clock.
		System.Threading.Thread.Sleep(500);
		clicker.events.Clear();
		// Each click gives down, up and click, the second quick one adds double, and a press
		// released 3 pixels away gives only down and up.
		Scenes.Click(0, at);
		Scenes.Click(0, at);
		Host.MousePosition = at;
		Host.SetMouseButton(0, true);
		Host.Frame();
		Host.MousePosition = at + new Vector3(3, 0, 0);
		Host.SetMouseButton(0, false);
		Host.Frame();
		Assert.Equal(new[] { "down", "up", "click", "down", "up", "click", "double", "down", "up" }, clicker.events);
	}

	[Fact]
	public void FpsCounterShowsFrameTimeAfterAltP()
	{
		Scenes.Make<UA_FPSCounter>("FPS");
		Host.Run(1.5f);
		Assert.Empty(Host.GuiTexts);
		Host.SetKey(KeyCode.LeftAlt, true);
		Host.SetKey(KeyCode.P, true);
		Host.Frame();
		// The readings match frames of 1/60 s: 1000 / 60 = 16.7 ms and 60.0 fps.
		Assert.Equal(new[] { "16.7ms", "60.0 fps" }, Host.GuiTexts);
	}
}
