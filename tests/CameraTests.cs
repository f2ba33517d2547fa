/*
 * Tests the camera helpers and the bookmark list under xUnit, building each scene from nothing and
 * stepping it frame by frame. The screenshot test checks the saved image, its pose text and the
 * camera, tone, vignette and bloom setters. The bookmark tests save, reload, delete, change and
 * jump through a list kept in a text file, built by Bookmarks and filled by Add. Several steps
 * switch to the German culture, whose decimal comma would clash with the comma separators, to show
 * that saved text keeps dots.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CameraTests
{
	/// <summary>
	/// xUnit makes a new instance for each test, so clearing the host here gives every test an
	/// empty scene.
	/// </summary>
	public CameraTests() { Host.Clear(); }

	[Fact]
	public void ScreenshotWritesImageAndPoseAndCameraSettingsReachTheirTargets()
	{
		string dir = Directory.CreateTempSubdirectory().FullName;
		Host.DataPath = Path.Combine(dir, "data");
		Host.SetScreen(64, 36);
		Camera cam = Scenes.Make<Camera>("Camera", new Vector3(1, 2, 3));
		cam.transform.rotation = Quaternion.Euler(10, 20, 0);
		UA_CameraFunc func = cam.gameObject.AddComponent<UA_CameraFunc>();
		Tonemapping tone = cam.gameObject.AddComponent<Tonemapping>();
		Vignetting vignette = cam.gameObject.AddComponent<Vignetting>();
		UA_BloomEffect bloom = cam.gameObject.AddComponent<UA_BloomEffect>();
		// Bloom is disabled, yet its intensity setter must still reach it.
		bloom.enabled = false;
		Canvas canvas = Scenes.Make<Canvas>("UI");
		Host.Frame();

		// The pose file reads the same under a culture with a decimal comma.
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		func.Screenshot(2);
		Host.Frame();
		// The canvas is hidden in the frame after the request and shown again within 0.2 s.
		Assert.False(canvas.enabled);
		Host.Run(0.2f);
		CultureInfo.CurrentCulture = culture;
		Assert.True(canvas.enabled);
		string png = Directory.GetFiles(Path.Combine(dir, "data", "ScreenShot")).Single(f => Path.GetFileName(f).StartsWith("Screenshot") && f.EndsWith(".png"));
		Texture2D image = new Texture2D(1, 1);
		Assert.True(image.LoadImage(File.ReadAllBytes(png)));
		// A factor of 2 on the 64 by 36 screen gives an image 128 pixels wide.
		Assert.Equal(128, image.width);
		// The pose sits beside the image under the same name with .txt: line one is the position,
		// line two the Euler angles, comma separated.
		string[] pose = File.ReadAllLines(png.Replace(".png", ".txt"));
		Assert.Equal(new[] { 1f, 2f, 3f }, pose[0].Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)));
		// Angles are rounded because turning the rotation back into Euler angles need not give
		// exactly 10 and 20.
		Assert.Equal(new[] { 10f, 20f, 0f }, pose[1].Split(',').Select(v => (float)System.Math.Round(float.Parse(v, CultureInfo.InvariantCulture), 3)));

		// 36 mm at 16:9: 2 * atan(0.5 * 9 / 16) = 31.42 degrees vertically.
		func.SetCameraFov(36);
		Assert.Equal(31.42f, cam.fieldOfView, 2);
		func.SetCameraVShift(50);
		func.SetCameraHShift(-25);
		Host.Frame();
		// A vertical shift of 50 gives m12 of 1 and a horizontal shift of −25 gives m02 of −0.5,
		// so one unit moves the term by 1/50.
		Assert.Equal(1f, cam.projectionMatrix.m12, 4);
		Assert.Equal(-0.5f, cam.projectionMatrix.m02, 4);
		func.SetTonemapExposure(2.5f);
		func.SetVignettingIntensity(0.7f);
		func.SetVignettingChromaticAberration(3);
		func.SetBloomIntensity(0.4f);
		Assert.Equal(2.5f, tone.exposureAdjustment);
		Assert.Equal(0.7f, vignette.intensity);
		Assert.Equal(3, vignette.chromaticAberration);
		Assert.Equal(0.4f, bloom.BloomIntensity);
	}

	static UI_Bookmark Bookmarks(string file, out UA_PlayerController pc)
	{
		// Builds a toggle group holding one inactive template button with toggle, jump and label,
		// plus the name field and the add, delete and change buttons. GetComponentsInChildren
		// without includeInactive skips the template, so tests see only the list entries.
		pc = Scenes.Player(UA_PLAYERCONTROLMODE.FLY, Vector3.zero);
		RectTransform holder = Scenes.Make<RectTransform>("Contents");
		holder.gameObject.AddComponent<UA_ToggleButtonGroup>();
		Button element = Scenes.Make<Button>("Element");
		element.gameObject.AddComponent<UA_ToggleButton>().SyncUI = new System.Collections.Generic.List<Transform>();
		element.gameObject.AddComponent<UA_Jump>();
		Scenes.Make<Text>("Label").transform.parent = element.transform;
		element.transform.parent = holder;
		element.gameObject.SetActive(false);
		UI_Bookmark bookmarks = Scenes.Make<UI_Bookmark>("Bookmarks");
		bookmarks.filename = file;
		bookmarks.InputText = Scenes.Make<InputField>("Name");
		bookmarks.AddButton = Scenes.Make<Button>("Add");
		bookmarks.DelButton = Scenes.Make<Button>("Delete");
		bookmarks.ChangeButton = Scenes.Make<Button>("Change");
		bookmarks.ContentsHolder = holder;
		bookmarks.Element = (RectTransform)element.transform;
		return bookmarks;
	}

	static void Add(UI_Bookmark b, UA_PlayerController pc, string name, Vector3 head)
	{
		b.InputText.text = name;
		pc.HeadTransform.position = head;
		b.AddButton.onClick.Invoke();
		Host.Frame();
	}

	[Fact]
	public void BookmarksAreSavedReloadedDeletedChangedAndJumpedTo()
	{
		string file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "bookmarks.txt");
		UA_PlayerController pc;
		UI_Bookmark b = Bookmarks(file, out pc);
		Host.Frame();
		Add(b, pc, "A", new Vector3(1, 2, 3));
		Add(b, pc, "B", new Vector3(4, 5, 6));
		Add(b, pc, "C", new Vector3(7, 8, 9));
		Assert.Equal(3, File.ReadAllLines(file).Length);

		Host.Clear();
		b = Bookmarks(file, out pc);
		Host.Frame();
		Host.Frame();
		Button[] buttons = b.ContentsHolder.GetComponentsInChildren<Button>();
		Assert.Equal(new[] { "A", "B", "C" }, buttons.Select(x => x.GetComponentInChildren<Text>().text));

		// Clicking a list button selects its bookmark, which Delete then removes from the file.
		buttons[1].onClick.Invoke();
		b.DelButton.onClick.Invoke();
		Host.Frame();
		Assert.Equal(new[] { "A", "C" }, File.ReadAllLines(file).Select(l => l.Split(',')[0]));

		buttons[0].onClick.Invoke();
		b.InputText.text = "D";
		pc.HeadTransform.position = new Vector3(0, 1, 0);
		b.ChangeButton.onClick.Invoke();
		// Each line starts with the name and the x, y, z of the head.
		Assert.Equal("D,0,1,0", string.Join(",", File.ReadAllLines(file)[0].Split(',').Take(4)));
		Assert.Equal("D", buttons[0].GetComponentInChildren<Text>().text);

		// The array was taken before the delete, so index 2 is still C's button and jumps to C's
		// saved position.
		buttons[2].GetComponent<UA_Jump>().GetComponent<Button>().onClick.Invoke();
		Host.Frame();
		Assert.True((pc.HeadTransform.position - new Vector3(7, 8, 9)).magnitude < 0.01f);
		buttons[0].GetComponent<UA_Jump>().GetComponent<Button>().onClick.Invoke();
		Host.Frame();
		Assert.True((pc.HeadTransform.position - new Vector3(0, 1, 0)).magnitude < 0.01f);
	}

	[Fact]
	public void BookmarkLoadingKeepsTheViewTheFileAndNamesWithCommas()
	{
		string file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "bookmarks.txt");
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			UA_PlayerController pc;
			UI_Bookmark b = Bookmarks(file, out pc);
			Host.Frame();
			b.ChangeButton.onClick.Invoke();
			// The comma inside this name must survive saving and reloading.
			Add(b, pc, "Hall, east", new Vector3(1, 2, 3));
			pc.HeadTransform.rotation = Quaternion.Euler(0, 90, 0);
			Add(b, pc, "Roof", new Vector3(4, 5.25f, 6));

			Host.Clear();
			b = Bookmarks(file, out pc);
			Host.Frame();
			Host.Frame();
			Button[] buttons = b.ContentsHolder.GetComponentsInChildren<Button>();
			Assert.Equal(new[] { "Hall, east", "Roof" }, buttons.Select(x => x.GetComponentInChildren<Text>().text));
			// Loading leaves the head unturned, although it was yawed 90 degrees before Roof was
			// added.
			Assert.True(Quaternion.Angle(Quaternion.identity, pc.HeadTransform.rotation) < 0.1f);
			Assert.Equal("", b.InputText.text);

			// Change with no bookmark selected leaves every jump as it was.
			b.InputText.text = "X";
			b.ChangeButton.onClick.Invoke();
			// Landing at 4, 5.25, 6 shows Change left Roof alone, and 5.25 shows the decimal
			// survives the German culture.
			buttons[1].onClick.Invoke();
			Host.Frame();
			Assert.True((pc.HeadTransform.position - new Vector3(4, 5.25f, 6)).magnitude < 0.01f);

			// A line that cannot be read stops the load and leaves the file whole.
			File.WriteAllLines(file, new[] { File.ReadAllLines(file)[0], "", File.ReadAllLines(file)[1] });
			Host.Clear();
			b = Bookmarks(file, out pc);
			Assert.ThrowsAny<System.Exception>(() => Host.Frame());
			Assert.Equal(3, File.ReadAllLines(file).Length);
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void ViewPointKeepsItsRotationAsText()
	{
		LANRIVEL_ViewPoint vp = Scenes.Make<LANRIVEL_ViewPoint>("View");
		vp.transform.rotation = new Quaternion(0, 0.6f, 0, 0.8f);
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		Host.Frame();
		CultureInfo.CurrentCulture = culture;
		// Under the German culture the stored rotation still uses dots, in x, y, z, w order.
		Assert.Equal("0,0.6,0,0.8", vp.quat);
	}
}
